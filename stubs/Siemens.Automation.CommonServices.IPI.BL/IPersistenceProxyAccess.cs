// Stand-in for the host framework: Siemens.Automation.CommonServices.IPI.BL interface IPersistenceProxyAccess, the service
// of a working context that hands out the persistence proxy (the core object) the context's sub-persistence hangs by.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IPersistenceProxyAccess
    {
        ICoreObject GetPersistenceProxy();
    }
}
