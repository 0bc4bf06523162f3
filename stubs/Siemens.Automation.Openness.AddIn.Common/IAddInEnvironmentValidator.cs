// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Common interface IAddInEnvironmentValidator.
namespace Siemens.Automation.Openness.AddIn.Common
{
    public interface IAddInEnvironmentValidator
    {
        /// <summary>Whether the add-in runs in an environment it may run in (050's safety compile add-in asks before it runs).</summary>
        bool IsValidEnvironment();
    }
}
