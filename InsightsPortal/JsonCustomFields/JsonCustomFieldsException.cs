/*
 * Exception raised when a custom-field database write reports failure, with the standard
 * constructor set.
 */
using System;
using System.Runtime.Serialization;

namespace InsightsPortal.JsonCustomFields
{
    [Serializable]
    public class JsonCustomFieldsException : Exception
    {
        public JsonCustomFieldsException()
        {
        }

        public JsonCustomFieldsException(string message) : base(message)
        {
        }

        public JsonCustomFieldsException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data.
        /// </summary>
        protected JsonCustomFieldsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
