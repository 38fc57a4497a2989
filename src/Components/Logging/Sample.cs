namespace NORLAFEN.Components.Logging
{
    /// <summary>One stored sample of the log's statistics (see ILogStorage).</summary>
    public class Sample
    {
    }
}
