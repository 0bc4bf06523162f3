// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface enum OmsSessionType, the kind of
// OMS session an online connection opens. The parts pass only its default.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OmsSessionType
    {
    }
}
