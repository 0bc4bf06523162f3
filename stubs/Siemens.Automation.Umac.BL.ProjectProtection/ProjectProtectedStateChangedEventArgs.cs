// Stands in for the host framework's Siemens.Automation.Umac.BL.ProjectProtection event data: the project's
// protection switched on or off.
namespace Siemens.Automation.Umac.BL.ProjectProtection
{
    public class ProjectProtectedStateChangedEventArgs : System.EventArgs
    {
        public ProjectProtectedStateChangedEventArgs(bool projectProtectedState)
        {
            ProjectProtectedState = projectProtectedState;
        }

        /// <summary>Whether the project is protected now.</summary>
        public bool ProjectProtectedState { get; }
    }
}
