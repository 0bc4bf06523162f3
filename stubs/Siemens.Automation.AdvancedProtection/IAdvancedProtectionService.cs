// Stands in for the host framework's Siemens.Automation.AdvancedProtection interface IAdvancedProtectionService, as the PLC languages name it.
namespace Siemens.Automation.AdvancedProtection
{
    public interface IAdvancedProtectionService
    {
    }
}
