// Stands in for the host framework's Siemens.Automation.ObjectFrame.KnowHowProtection class NativeMethodsHelper, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.KnowHowProtection
{
    public class NativeMethodsHelper
    {
    }
}
