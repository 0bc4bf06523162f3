// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the events of the host's asynchronous servers.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_AsyncServerEvents
    {
        void EventFired(uint eventID, object eventArg);
    }
}
