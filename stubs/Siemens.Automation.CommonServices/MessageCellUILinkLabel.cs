// Stands in for the host framework's Siemens.Automation.CommonServices class MessageCellUILinkLabel, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public class MessageCellUILinkLabel
    {
    }
}
