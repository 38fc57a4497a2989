using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.UI
{
    public class UILogCategory : LogCategory
    {
        public UILogCategory(int categoryId) : base(categoryId)
        {
            Log.UI = this;
            CategoryText = "UI";
        }
    }
}
