/*
 * Gives the event log sink an event ID from each event's level: Error gets 1000, Warning 100, and
 * every other level, Fatal included, gets 0.
 */
using Serilog.Events;

namespace Util.Logging
{
    public class EventLogIdProvider : Serilog.Sinks.EventLog.IEventIdProvider
    {
        public ushort ComputeEventId(LogEvent logEvent)
        {
            ushort eventId;
            switch (logEvent.Level)
            {
                case LogEventLevel.Error:
                    eventId = 1000;
                    break;
                case LogEventLevel.Warning:
                    eventId = 100;
                    break;
                default:
                    eventId = 0;
                    break;
            }
            return eventId;
        }
    }
}
