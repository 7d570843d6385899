/*
 * Engine lifecycle: not started, running the loading chain, or running.
 */
namespace BackendLibrary.Backend.EngineFolder
{
    public enum EngineState
    {
        None,
        Loading,
        Running
    }
}
