// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed interface IArrayOfStructure, as the parts name it:
// a member of an OMS+ type info that is an array of a nested structure, whose type info it refers to.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IArrayOfStructure
    {
        uint RidOfNestedTypeInfo { get; }
    }
}
