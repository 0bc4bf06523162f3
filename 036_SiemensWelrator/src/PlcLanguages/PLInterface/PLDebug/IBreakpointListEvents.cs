/*
 * Groups breakpoint list notifications and device state changes; the removing event passes
 * breakpoints, while the removed event passes only block ids.
 */
namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    public interface IBreakpointListEvents
    {
        event DeviceStateChangedEventHandler DeviceStateChangedEvent;

        event BreakpointListEventHandler BreakpointsCreatedEvent;

        event BreakpointListChangeEventHandler BreakpointsChangedEvent;

        event BreakpointListEventHandler BreakpointsRemovingEvent;

        event BreakpointsDeletedEventHandler BreakpointsRemovedEvent;
    }
}
