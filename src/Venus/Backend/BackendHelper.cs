/*
 * Static helpers for backend data: two-way mapping between currency IDs and CurrencyType, level
 * type labels, ID sanitising, and wrappers that serialize typed objects to JSON blobs through an
 * IBackendAPI and back. Serialization failures in the wrappers become rejected promises instead of
 * exceptions.
 */
using System.Text.RegularExpressions;
using NORLAFEN.Common;
using NORLAFEN.Components.Json;
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Venus.Backend
{

public static class BackendHelper
{
    public const string CurrencyFluffyID = "CurrencySoft";
    public const string CurrencyRigidID = "CurrencyHard";

    public struct CurrencyMapping {
        public string ID;
        public CurrencyType Type;
    }
    /// <summary>
    /// Both currency lookups scan this table in order; an ID or type that is not listed yields
    /// null.
    /// </summary>
    public static readonly CurrencyMapping[] CurrencyMappings = new CurrencyMapping[] {
        new CurrencyMapping() { ID = CurrencyFluffyID, Type = CurrencyType.FluffyCash },
        new CurrencyMapping() { ID = CurrencyRigidID, Type = CurrencyType.RigidCash }
    };

    public static CurrencyType? MakeCurrencyTypeFromID(string id)
    {
        for (int i=0; i<CurrencyMappings.Length; ++i) {
            if (string.Equals (CurrencyMappings[i].ID, id)) {
                return CurrencyMappings[i].Type;
            }
        }
        return null;
    }

    public static string MakeCurrencyIDFromType(CurrencyType type)
    {
        for (int i=0; i<CurrencyMappings.Length; ++i) {
            if (CurrencyMappings[i].Type == type) {
                return CurrencyMappings[i].ID;
            }
        }
        return null;
    }

    public static string MakeLevelTypeStringFromLevelType(LevelType levelType, bool isEndless)
    {
        switch (levelType) {
        // Normal levels are labelled endless or normal by the flag; any type other than Normal or
        // Bonus gives unknown.
        case LevelType.Normal: return (isEndless) ? "endless" : "normal";
        case LevelType.Bonus: return "bonus";
        default: return "unknown";
        }
    }

    #region ID Generation

    /// <summary>
    /// Matches any character outside ASCII letters, digits, underscore and hyphen.
    /// </summary>
    static Regex _idRegex = new Regex("[^a-zA-Z0-9_-]");

    public static string MakeID(string str)
    {
        // Each matched character becomes an underscore, so the length is unchanged; for example,
        // "Gold Coin!" gives "Gold_Coin_".
        return _idRegex.Replace(str, "_");
    }

    #endregion
    #region Helpers

    public static Promise<None, Error> StoreTypedJsonBlob<T>(IBackendAPI api, string kind, T obj)
    {
        string json = JsonApi.Serialize<T>(obj);
        // A null serialization result is returned as an already-rejected promise, and StoreBlob is
        // not called.
        if (json == null) {
            Deferred<None, Error> ret = new Deferred<None, Error>();
            ret.Reject(Error.SerilizationError);
            return ret;
        } else {
            return api.StoreBlob(kind, json);
        }
    }

    public static Promise<T, Error> FetchTypedJsonBlob<T>(IBackendAPI api, string kind)
    {
        Deferred<T, Error> ret = new Deferred<T, Error>();
        // Backend errors are passed through unchanged; a null deserialization result is rejected
        // as a serialization error.
        api.FetchBlob(kind).Then(delegate(Promise<string, Error> promise) {
            if (promise.Rejected) {
                ret.Reject(promise.Error);
            } else {
                T obj = JsonApi.Deserialize<T>(promise.Value);
                if (obj == null) {
                    ret.Reject(Error.SerilizationError);
                } else {
                    ret.Resolve(obj);
                }
            }
        });
        return ret.Promise;
    }

    public static T DeserializeJSON<T>(string str)
    {
        try {
            return JsonApi.Deserialize<T>(str);
        } catch (System.Exception e) {
            Log.Default.LogErrorFormat ("DeserializeJSON encountered an expection: {0}", e.Message);
            Log.Default.LogException (e);
            return default(T);
        }
    }

    #endregion
}

}
