/*
 * Marker exception with no message or data; only its type matters.
 */
namespace BackendLibrary.Backend.Exceptions
{
    public class LpEmptyRequestException : System.Exception
    {
    }
}
