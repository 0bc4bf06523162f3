// Stand-in for the host framework: Siemens.Automation.ObjectFrame interface ICoreIdentitySupport, the core service that gives
// a core object's identity; the PLC languages only hand it on from the core object (GetCoreService).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreIdentitySupport
    {
    }
}
