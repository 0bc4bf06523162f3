// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface ITypeInfo, as the PLC languages name it: the type information of a block or structure, read member by member.
using System.Collections.Generic;

namespace Siemens.Automation.OMSPlus.Managed
{
    public interface ITypeInfo
    {
        IEnumerable<T> GetMembers<T>();
    }
}
