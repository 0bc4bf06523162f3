// Stands in for the host framework's Siemens.Automation.Basics.FormattedText.Model class TipInfo, as the PLC languages name it.
namespace Siemens.Automation.Basics.FormattedText.Model
{
    public class TipInfo
    {
    }
}
