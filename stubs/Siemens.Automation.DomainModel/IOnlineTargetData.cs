// Stand-in for the host framework: Siemens.Automation.DomainModel interface IOnlineTargetData, as the parts name it:
// the attribute set of an online target: whether it is online.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainModel
{
    public interface IOnlineTargetData : IAttributeSet
    {
        TargetOnlineState OnlineState { get; set; }
    }
}
