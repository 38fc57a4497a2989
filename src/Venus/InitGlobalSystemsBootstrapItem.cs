/*
 * When the bootstrap sets up its items, this initializes the provider singleton and shows the
 * splash screen once. Each refresh then reports success right away, as this item has no
 * per-refresh work.
 */
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Initializes systems we want to be able to use during bootstrap
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Bootstrap/InitGlobalSystems")]
    public class InitGlobalSystemsBootstrapItem : BootstrapItem
    {
        [SerializeField]
        private SplashScreenSystem _splashScreen;

        public override void Initialize(Bootstrap bootstrap)
        {
            base.Initialize(bootstrap);

            // Facebook
            FacebookProvider.Instance.Initialize();

            _splashScreen.Show();
        }

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);

            OnSuccess.Invoke(this);
        }
    }
}
