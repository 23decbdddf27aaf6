/*
 * An exception type with no fields or behavior of its own, passing a message and an optional cause
 * to Exception.
 */
using System;

namespace EvdaFen.SelfServe.App.Services
{
    public class DeliveryInfoServiceException : Exception
    {
        public DeliveryInfoServiceException()
        {
        }

        public DeliveryInfoServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the caught exception as InnerException so its original stack trace survives.
        /// </summary>
        public DeliveryInfoServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
