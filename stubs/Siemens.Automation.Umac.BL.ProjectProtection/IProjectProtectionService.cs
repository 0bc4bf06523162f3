// Stands in for the host framework's Siemens.Automation.Umac.BL.ProjectProtection interface IProjectProtectionService, as the PLC languages name it.
namespace Siemens.Automation.Umac.BL.ProjectProtection
{
    public interface IProjectProtectionService
    {
    }
}
