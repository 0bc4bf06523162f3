// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IPlainMember, as the PLC languages name it: a plain (non-instance) member of a block's type information.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IPlainMember : IFirstLevelMember
    {
        PlainMemberOffset Offset { get; }

        bool IsRetain { get; }

        bool IsClassic { get; }
    }
}
