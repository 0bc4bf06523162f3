// Stands in for the host framework's Siemens.Automation.ObjectFrame.Conversion enum MessageType: the weight of a
// message a converter puts out through its conversion info.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public enum MessageType
    {
        Information,
        Internal,
        Warning,
        Error,
        Unexpected,
    }
}
