/*
 * Recreates the event job logic for the job with the given jobRid.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Standard
{
    internal interface ITraceDeviceJobLogicEventsInternal
    {
        void RecreateEventJobLogic(uint jobRid);
    }
}
