namespace NORLAFEN.Components.Logging
{
    /// <summary>The levels a message is logged at; a category shows the messages up to its Level.</summary>
    public static class LogLevel
    {
        public const int Info = 1;
        public const int Debug = 2;
        public const int Trace = 3;
    }
}
