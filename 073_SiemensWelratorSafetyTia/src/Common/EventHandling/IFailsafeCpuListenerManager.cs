/*
 * A disposable listener manager with separate start and stop calls.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    internal interface IFailsafeCpuListenerManager : System.IDisposable
    {
        void StartListening();
        void StopListening();
    }

}
