namespace NORLAFEN.Components.Logging
{
    /// <summary>One stored message of the log (see ILogStorage).</summary>
    public class LogEntry
    {
    }
}
