/*
 * Exposes the global backend API, falling back to a shared LocalBackendAPI while none is assigned.
 */
using NORLAFEN.Common;


namespace NORLAFEN.Venus.Backend
{
public class BackendSystem
{
    #region API

    private static LocalBackendAPI _localAPI = new LocalBackendAPI();
    private static IBackendAPI _api;

    public static IBackendAPI API { get { return (_api == null) ? _localAPI : _api; }
        set { _api = value; }
    }

    #endregion
}

}
