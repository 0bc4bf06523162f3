/*
 * Accepts a handler plugin, so arguments can dispatch to its matching overload.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeObjectChangedHandable
    {
        void AcceptHandler(IFailsafeEventHandlerPlugin failsafeEventHandlerPlugin);
    }
}
