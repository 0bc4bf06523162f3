using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Called when the state of the device is changed.
    /// </summary>
    /// <param name="deviceState"></param>
    internal delegate void DeviceStateChangedHandler(Condition deviceState);
}
