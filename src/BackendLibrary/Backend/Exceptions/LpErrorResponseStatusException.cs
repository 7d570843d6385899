/*
 * Marker exception thrown by SendPostRequest when the answer is a status code.
 */
namespace BackendLibrary.Backend.Exceptions
{
    public class LpErrorResponseStatusException : System.Exception
    {
    }
}
