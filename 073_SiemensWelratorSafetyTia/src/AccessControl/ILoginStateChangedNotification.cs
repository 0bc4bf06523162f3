/*
 * Receives a notification that a given failsafe CPU's login state changed.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal interface ILoginStateChangedNotification
    {
        void NotifyLoginStateChanged(IFCpu cpu);
    }
}
