/*
 * Exception carrying only the message passed to its base constructor.
 */
namespace BackendLibrary.Backend.Exceptions
{
    public class LpNoInternetException : System.Exception
    {
        public LpNoInternetException(string message) : base(message)
        {
        }
    }
}
