namespace NORLAFEN.Components.Logging
{
    public class LogSystemLogCategory : LogCategory
    {
        public LogSystemLogCategory(int categoryId) : base(categoryId)
        {
            Log.LogSystem = this;
            CategoryText = "LogSystem";
        }
    }
}
