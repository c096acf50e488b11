using System;

namespace PermissionService.Exceptions
{
    /// <summary>
    /// this exception is for external service endpoint failures .
    /// </summary>
    public class ExternalHttpException : Exception
    {
        public int StatusCode { get;  set; }

        /// <summary>
        /// Status code defaults to 500 when the caller passes none.
        /// </summary>
        public ExternalHttpException(string message, int statusCode = 500) : base(message)
        {
            StatusCode = statusCode;
        }
    }
}
