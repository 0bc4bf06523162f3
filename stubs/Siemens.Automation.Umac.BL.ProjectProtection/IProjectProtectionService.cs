// Stands in for the host framework's Siemens.Automation.Umac.BL.ProjectProtection interface IProjectProtectionService, as the PLC languages name it.
namespace Siemens.Automation.Umac.BL.ProjectProtection
{
    public interface IProjectProtectionService
    {
        /// <summary>Whether the project is protected (users must sign in to change it).</summary>
        bool IsProjectProtected { get; }

        /// <summary>Raised when the project's protection is switched on or off.</summary>
        event System.EventHandler<ProjectProtectedStateChangedEventArgs> ProjectProtectedStateChanged;
    }
}
