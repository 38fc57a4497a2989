namespace NORLAFEN.Venus
{
    public static class RefreshErrors
    {
        /// <summary>The refresh error of a backend error: a timeout may be retried, anything else is unknown.</summary>
        public static RefreshError From(Backend.Error error)
        {
            return error == Backend.Error.Timeout ? RefreshError.Timeout : RefreshError.Unknown;
        }
    }
}
