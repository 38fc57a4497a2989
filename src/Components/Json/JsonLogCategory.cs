using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Json
{
    public class JsonLogCategory : LogCategory
    {
        public JsonLogCategory(int categoryId) : base(categoryId)
        {
            Log.Json = this;
            CategoryText = "Json";
        }
    }
}
