// Stands in for the host framework's Siemens.Automation.UI.Win32 class Gdi32, as the PLC languages name it.
namespace Siemens.Automation.UI.Win32
{
    public class Gdi32
    {
    }
}
