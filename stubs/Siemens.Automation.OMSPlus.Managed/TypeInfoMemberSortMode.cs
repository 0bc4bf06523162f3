// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum TypeInfoMemberSortMode: the order the
// members of a type-information container's types are kept in (by id or by name).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum TypeInfoMemberSortMode
    {
        LID,
        ALPHABETICAL,
    }
}
