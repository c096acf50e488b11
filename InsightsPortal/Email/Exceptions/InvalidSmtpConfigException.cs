/*
 * Derives from ArgumentException, so catching ArgumentException also catches it.
 */
using System;

namespace InsightsPortal.Email.Exceptions
{
    public class InvalidSmtpConfigException : ArgumentException
    {
        public InvalidSmtpConfigException(string message) : base(message) {}
    }
}
