/*
 * Hides every target by deactivating its GameObject, then raises OnDone at once, inside the same
 * StartTransition call.
 */
namespace NORLAFEN.Components.UI
{
    public class InstantHideTransition : Transition
    {
        protected override void DoTransition(AnimationTargets animationTargets)
        {
            for (int i = 0; i < animationTargets.AllTargets.Count; i++)
            {
                animationTargets.AllTargets[i].gameObject.SetActive(false);
            }

            NotifyOnDone();
        }
    }
}
