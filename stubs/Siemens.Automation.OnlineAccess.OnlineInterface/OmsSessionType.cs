// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface enum OmsSessionType, the kind of
// OMS session an online connection opens (the default, 0, names none of them).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OmsSessionType
    {
        Download = 1,
        Internal,
        OmsSafetyNoSmd,
        eImplicitelyTrusted,
    }
}
