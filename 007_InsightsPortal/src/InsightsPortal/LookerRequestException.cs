using System;

namespace InsightsPortal
{
    public class LookerRequestException : Exception
    {
        public LookerRequestException(string msg) : base(msg)
        {
        }
    }
}
