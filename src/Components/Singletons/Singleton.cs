namespace NORLAFEN.Components.Singletons
{
    /// <summary>The one instance of a plain class, created on first use.</summary>
    public static class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T GetInstance()
        {
            return _instance ?? (_instance = new T());
        }
    }
}
