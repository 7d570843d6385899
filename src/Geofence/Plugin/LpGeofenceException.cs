/*
 * Exception type that is thrown either bare or wrapping the exception that caused it.
 */
using System;

namespace Geofence.Plugin
{
    public class LpGeofenceException : Exception
    {
        public LpGeofenceException()
        {
        }

        /// <summary>
        /// Message stays an empty string here, so the details are only in InnerException.
        /// </summary>
        public LpGeofenceException(Exception innerException)
            : base("",innerException)
        {
        }
    }
}
