// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed interface IStructureRef, as the parts name it:
// a member of an OMS+ type info that refers to the type info of a nested structure.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IStructureRef
    {
        uint RidOfNestedTypeInfo { get; }
    }
}
