/*
 * Converts DateTime values to and from JSON objects that have a single "rfc3339" string field.
 */
using System;
using NORLAFEN.Components.Json;
using NORLAFEN.Components.Utilities.DateTimeUtilities;

namespace NORLAFEN.Common
{
    public class DateTimeRfc3339Serializer : JsonCustomSerializer
    {
        public override object Deserialize(JsonDict json, JsonContext context)
        {
            string rfc3339 = json.GetString("rfc3339", string.Empty);

            var dateTime = DateTimeUtils.FallbackDateTime;
            // TryParseRFC3339 must assign its out argument, so the value returned is whatever it
            // writes; its bool result is not checked.
            DateTimeUtils.TryParseRFC3339(rfc3339, out dateTime);
            return dateTime;
        }

        public override JsonDict Serialize(object obj, JsonContext context)
        {
            // Throws InvalidCastException for anything that is not a boxed DateTime.
            DateTime date = (DateTime) obj;
            JsonDict json = new JsonDict();
            json.Add("rfc3339", DateTimeUtils.ToStringRFC3339(date));
            return json;
        }
    }
}
