/*
 * Exception subclass that only forwards its message to System.Exception.
 */
using System;

namespace InsightsPortal.Email.Exceptions
{
    public class InvalidEmailTemplateTypeException : Exception
    {
        public InvalidEmailTemplateTypeException(string message) : base(message) {}
    }
}
