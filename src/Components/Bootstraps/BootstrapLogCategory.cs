using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Bootstraps
{
    public class BootstrapLogCategory : LogCategory
    {
        public BootstrapLogCategory(int categoryId) : base(categoryId)
        {
            Log.Bootstrap = this;
            CategoryText = "Bootstrap";
        }
    }
}
