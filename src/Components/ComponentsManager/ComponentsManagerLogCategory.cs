using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.ComponentsManager
{
    public class ComponentsManagerLogCategory : LogCategory
    {
        public ComponentsManagerLogCategory(int categoryId) : base(categoryId)
        {
            Log.ComponentsManager = this;
            CategoryText = "ComponentsManager";
        }
    }
}
