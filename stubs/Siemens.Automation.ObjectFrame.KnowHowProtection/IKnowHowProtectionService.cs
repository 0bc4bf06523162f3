// Stands in for the host framework's Siemens.Automation.ObjectFrame.KnowHowProtection interface IKnowHowProtectionService, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.KnowHowProtection
{
    public interface IKnowHowProtectionService
    {
    }
}
