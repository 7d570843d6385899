/*
 * Exception carrying only the message passed to its base constructor.
 */
namespace BackendLibrary.Backend.Exceptions
{
    public class LpServiceUnavaliableException : System.Exception
    {
        public LpServiceUnavaliableException(string message) : base(message)
        {
        }
    }
}
