/*
 * Exception carrying only the message passed to its base constructor.
 */
namespace BackendLibrary.Backend.Exceptions
{
    public class LpOptionalTaskFailedException : System.Exception
    {
        public LpOptionalTaskFailedException(string message) : base(message)
        {
        }
    }
}
