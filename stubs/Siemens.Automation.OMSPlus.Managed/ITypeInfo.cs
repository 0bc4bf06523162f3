// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface ITypeInfo, as the PLC languages name it: the type information of a block or structure, read member by member.
using System.Collections.Generic;

namespace Siemens.Automation.OMSPlus.Managed
{
    public interface ITypeInfo
    {
        IEnumerable<T> GetMembers<T>();

        /// <summary>The resource id of the type information.</summary>
        Rid RID { get; }

        /// <summary>The classic, retain and volatile sizes of the type information.</summary>
        Error GetTypeInfoLength(ref uint sizeClassic, ref uint sizeRetain, ref uint sizeVolatile);
    }
}
