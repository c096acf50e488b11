/*
 * Exception type for failed Looker requests, carrying only a message.
 */
using System;

namespace LookerCommon
{
    public class LookerRequestException : Exception
    {
        public LookerRequestException(string msg) : base(msg)
        {
        }
    }
}
