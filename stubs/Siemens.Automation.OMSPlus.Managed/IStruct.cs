// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed interface IStruct, as the PLC languages name it:
// the type information of a named structure, with the time it was last changed.
using System;

namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IStruct : ITypeInfo
    {
        DateTime ModificationTime { get; }
    }
}
