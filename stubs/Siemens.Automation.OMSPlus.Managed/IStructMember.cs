// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IStructMember, as the PLC languages name it: a member of a structure's type information.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IStructMember : IMember
    {
        StructOffset Offset { get; }

        PLMEvtalinbility Evtalinbility { get; }
    }
}
