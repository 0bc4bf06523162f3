// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class TypeInfoContainer, as the PLC languages
// name it: the container object of type information, set onto an object (SetObject), with the order of its members.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class TypeInfoContainer : Object
    {
        public TypeInfoMemberSortMode MemberSortMode { get; private set; }

        public Error SetMemberSortMode(TypeInfoMemberSortMode sortMode)
        {
            MemberSortMode = sortMode;
            return new Error();
        }
    }
}
