namespace NORLAFEN.Components.Logging
{
    /// <summary>A tag written in front of a message, to find the messages of one feature.</summary>
    public sealed class LogTags
    {
        public static readonly LogTags STORE = new LogTags("STORE");
        public static readonly LogTags IAP = new LogTags("IAP");

        private readonly string _text;

        private LogTags(string text)
        {
            _text = text;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
