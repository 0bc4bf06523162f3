/*
 * Keeps project data providers through paired register and unregister calls.
 */
namespace Siemens.Welrator.Safety.Tia.Multiuser.SessionTunnel
{
    internal interface IFailsafeMuProjectDataMediator
    {
        void RegisterProjectDataProvider(IFailsafeMuProjectDataProvider muProjectDataProvider);
        void UnregisterProjectDataProvider(IFailsafeMuProjectDataProvider muProjectDataProvider);
    }
}
