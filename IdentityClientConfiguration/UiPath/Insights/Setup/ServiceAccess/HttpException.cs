/*
 * Exception raised for failed identity server calls. Only the status-code constructor sets
 * StatusCode; the other two leave it at 0, so filters testing for NotFound never match them.
 * ErrorMessage may be null.
 */
using System;
using System.Net;
using UiPath.Insights.Setup.Domain.Model;

namespace UiPath.Insights.Setup.ServiceAccess
{
    [Serializable]
    public class HttpException : Exception
    {
        public HttpException(string message) : base(message)
        {
        }

        public HttpException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public HttpException(HttpErrorMessage response, HttpStatusCode statusCode) : base(string.Format("HttpError:{0}", statusCode))
        {
            ErrorMessage = response;
            StatusCode = statusCode;
        }

        public HttpErrorMessage ErrorMessage { get; }
        public HttpStatusCode StatusCode { get; }
    }
}
