// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface enum OamErrorCodes, as the PLC languages name it:
// the result of an online access to a classic controller.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamErrorCodes
    {
        OK = 0,
        InvalidOperation = 1
    }
}
