/*
 * Connectivity as recorded by the backend, Unknown until a request updates it.
 */
namespace BackendLibrary.Backend.EngineFolder.Network
{
    public enum NetworkState
    {
        Unknown,
        NormalConnection,
        NoInternetConnection
    }
}
