// Stand-in for the host framework: Siemens.Automation.CommonServices.Library.Model interface ITypeInfo, as the parts name it:
// the attribute set of a library type: its type guid.
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library.Model
{
    public interface ITypeInfo : IAttributeSet
    {
        Guid TypeGuid { get; set; }
    }
}
