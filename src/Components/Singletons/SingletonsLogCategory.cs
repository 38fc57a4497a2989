using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Singletons
{
    public class SingletonsLogCategory : LogCategory
    {
        public SingletonsLogCategory(int categoryId) : base(categoryId)
        {
            Log.Singletons = this;
            CategoryText = "Singletons";
        }
    }
}
