/*
 * Exception carrying only the message passed to its base constructor.
 */
namespace BackendLibrary.Backend.Exceptions
{
    public class LpNecessaryTaskFailedException : System.Exception
    {
        public LpNecessaryTaskFailedException(string message) : base(message)
        {
        }
    }
}
