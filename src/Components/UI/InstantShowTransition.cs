/*
 * Shows every target by activating its GameObject, then raises OnDone at once, inside the same
 * StartTransition call.
 */
namespace NORLAFEN.Components.UI
{
    public class InstantShowTransition : Transition
    {
        protected override void DoTransition(AnimationTargets animationTargets)
        {
            for (int i = 0; i < animationTargets.AllTargets.Count; i++)
            {
                animationTargets.AllTargets[i].gameObject.SetActive(true);
            }

            NotifyOnDone();
        }
    }
}
