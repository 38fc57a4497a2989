using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Utilities
{
    public class UtilitiesCategory : LogCategory
    {
        public UtilitiesCategory(int categoryId) : base(categoryId)
        {
            Log.Utilities = this;
            CategoryText = "Utilities";
        }
    }
}
