// Stand-in for the host framework: what a project-local user is created with (name, password,
// comment).
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal
{
    public class ProjectUserInfo
    {
        public ProjectUserInfo(string name, System.Security.SecureString password, string comment)
        {
            Name = name;
            Password = password;
            Comment = comment;
        }

        public string Name { get; }

        public System.Security.SecureString Password { get; }

        public string Comment { get; }
    }
}
