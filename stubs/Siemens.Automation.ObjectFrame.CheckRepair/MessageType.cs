// Stands in for the host framework's Siemens.Automation.ObjectFrame.CheckRepair enum MessageType: the weight of a
// message that a check or repair puts out.
namespace Siemens.Automation.ObjectFrame.CheckRepair
{
    public enum MessageType
    {
        Info,
        Warning,
        Error,
    }
}
