using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Settings
{
    public class SettingsLogCategory : LogCategory
    {
        public SettingsLogCategory(int categoryId) : base(categoryId)
        {
            Log.Settings = this;
            CategoryText = "Settings";
        }
    }
}
