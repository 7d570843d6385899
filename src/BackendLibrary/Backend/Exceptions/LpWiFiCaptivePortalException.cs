namespace BackendLibrary.Backend.Exceptions
{
    public class LpWiFiCaptivePortalException : System.Exception
    {
        /// <summary>
        /// Only a message is carried. The type alone names the case.
        /// </summary>
        public LpWiFiCaptivePortalException(string message) : base(message)
        {
        }
    }
}
