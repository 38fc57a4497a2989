/*
 * Log category labelled "Meta" that registers itself as Log.Meta on construction, overwriting any
 * earlier instance.
 */
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Venus
{
    public class MetaLogCategory : LogCategory
    {
        public MetaLogCategory(int categoryId) : base(categoryId)
        {
            Log.Meta = this;
            CategoryText = "Meta";
        }
    }
}
