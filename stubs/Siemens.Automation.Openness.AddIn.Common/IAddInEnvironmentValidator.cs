// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Common interface IAddInEnvironmentValidator.
namespace Siemens.Automation.Openness.AddIn.Common
{
    public interface IAddInEnvironmentValidator
    {
    }
}
