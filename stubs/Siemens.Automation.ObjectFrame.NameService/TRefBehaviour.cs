// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService class TRefBehaviour, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public class TRefBehaviour
    {
    }
}
