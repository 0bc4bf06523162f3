// Stand-in for the host framework: the project protection service of the open project, which tells whether the
// project is protected (users must sign in to change it). The host sets whether it is.
namespace Siemens.Automation.Umac.BL.ProjectProtection
{
    public class ProjectProtectionService : IProjectProtectionService
    {
        public bool IsProjectProtected { get; set; }
    }
}
