namespace NORLAFEN.Components.Logging
{
    public class LogDefault : LogCategory
    {
        public LogDefault(int categoryId) : base(categoryId)
        {
            Log.Default = this;
            CategoryText = "Default";
        }
    }
}
