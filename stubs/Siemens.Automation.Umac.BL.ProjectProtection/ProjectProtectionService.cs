// Stand-in for the host framework: the project protection service of the open project, which tells whether the
// project is protected (users must sign in to change it). The host sets whether it is.
namespace Siemens.Automation.Umac.BL.ProjectProtection
{
    public class ProjectProtectionService : IProjectProtectionService
    {
        private bool m_IsProjectProtected;

        /// <summary>Setting another value raises ProjectProtectedStateChanged.</summary>
        public bool IsProjectProtected
        {
            get => m_IsProjectProtected;
            set
            {
                if (m_IsProjectProtected != value)
                {
                    m_IsProjectProtected = value;
                    ProjectProtectedStateChanged?.Invoke(this, new ProjectProtectedStateChangedEventArgs(value));
                }
            }
        }

        public event System.EventHandler<ProjectProtectedStateChangedEventArgs> ProjectProtectedStateChanged;
    }
}
