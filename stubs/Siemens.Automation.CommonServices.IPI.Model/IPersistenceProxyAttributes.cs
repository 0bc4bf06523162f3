// Stand-in for the host framework: Siemens.Automation.CommonServices.IPI.Model interface IPersistenceProxyAttributes, the
// attribute set of a persistence proxy: the id of the sub-persistence it stands for (Guid.Empty while none is set).
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.IPI.Model
{
    public interface IPersistenceProxyAttributes : IAttributeSet
    {
        Guid SubPersistenceId { get; set; }
    }
}
