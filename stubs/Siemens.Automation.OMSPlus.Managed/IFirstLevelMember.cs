// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IFirstLevelMember, as the PLC languages name it: a member directly below a block's type information (a plain member or a multi-instance).
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IFirstLevelMember : IMember
    {
        PLMEvtalinbility Evtalinbility { get; }

        PLMSection Section { get; }

        uint TComOffset { get; }

        byte TComBitOffset { get; }
    }
}
