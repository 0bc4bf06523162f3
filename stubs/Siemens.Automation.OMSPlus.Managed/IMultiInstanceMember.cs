// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IMultiInstanceMember, as the PLC languages name it: a multi-instance member of a block's type information.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IMultiInstanceMember : IFirstLevelMember
    {
        MultiInstanceOffset Offset { get; }
    }
}
