using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.AnimationEvents
{
    public class AnimationEventsLogCategory : LogCategory
    {
        public AnimationEventsLogCategory(int categoryId) : base(categoryId)
        {
            Log.AnimationEvents = this;
            CategoryText = "AnimationEvents";
        }
    }
}
