using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.EditorExtensions
{
    public class EditorExtensionsLogCategory : LogCategory
    {
        public EditorExtensionsLogCategory(int categoryId) : base(categoryId)
        {
            Log.EditorExtensions = this;
            CategoryText = "EditorExtensions";
        }
    }
}
