using System;
using System.Globalization;

namespace NORLAFEN.Components.Utilities.DateTimeUtilities
{
    public static class DateTimeUtils
    {
        /// <summary>The date given for a text that is not an RFC 3339 date.</summary>
        public static readonly DateTime FallbackDateTime = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);

        /// <summary>Reads an RFC 3339 date ("2019-04-01T12:30:00Z", "2019-04-01T14:30:00.5+02:00") as UTC; false and the fallback date otherwise.</summary>
        public static bool TryParseRFC3339(string text, out DateTime dateTime)
        {
            if (DateTime.TryParseExact(text, "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dateTime))
            {
                return true;
            }
            dateTime = FallbackDateTime;
            return false;
        }

        public static string ToStringRFC3339(DateTime dateTime)
        {
            return dateTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture);
        }
    }
}
