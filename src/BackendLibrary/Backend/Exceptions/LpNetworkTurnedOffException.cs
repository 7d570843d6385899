/*
 * Exception carrying only the message passed to its base constructor.
 */
namespace BackendLibrary.Backend.Exceptions
{
    public class LpNetworkTurnedOffException : System.Exception
    {
        public LpNetworkTurnedOffException(string message) : base(message)
        {
        }
    }
}
