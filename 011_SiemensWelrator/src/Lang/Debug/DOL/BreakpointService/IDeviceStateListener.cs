/*
 * Job handler that raises an event when the device state changes.
 */
namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal interface IDeviceStateListener : IJobHandler
    {
        event DeviceStateChangedHandler DeviceStateChanged;
    }
}
