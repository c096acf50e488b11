/*
 * Serializable exception type offering the three standard constructors: no arguments, a message,
 * or a message with an inner exception.
 */
using System;

namespace InsightsPortal.Exceptions
{
    [Serializable]
    public class DataAccessorExecutionException : Exception
    {

        public DataAccessorExecutionException() { }
        public DataAccessorExecutionException(string message) : base(message) { }
        public DataAccessorExecutionException(string message, Exception inner) : base(message, inner) { }
    }
}
