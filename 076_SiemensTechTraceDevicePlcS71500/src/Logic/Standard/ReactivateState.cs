/*
 * Declared without a modifier, so it is internal; None is the zero default.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Standard
{
    enum ReactivateState
    {
        None,
        WaitForSuspended,
        WaitForTracingDone
    }
}
