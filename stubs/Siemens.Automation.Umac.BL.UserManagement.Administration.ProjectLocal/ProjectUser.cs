// Stand-in for the host framework: a user of the project's own user management (the configuration manager's), with its
// password and the roles it has been given.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Automation.Umac.BL.AccessControl.Administration;

namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal
{
    public sealed class ProjectUser : IProjectUser
    {
        /// <summary>The name of the anonymous user.</summary>
        public const string AnonymousName = "Anonymous";

        private readonly List<IRole> m_Roles = new List<IRole>();
        private readonly bool m_Anonymous;

        public ProjectUser(string name, SecureString password, bool anonymous)
        {
            Name = name;
            Password = password;
            m_Anonymous = anonymous;
        }

        public string Name { get; }

        public SecureString Password { get; }

        public IEnumerable<IRole> Roles => m_Roles.ToList();

        public void AddRole(IRole role)
        {
            if (!m_Roles.Contains(role))
            {
                m_Roles.Add(role);
            }
        }

        public void RemoveRole(IRole role) => m_Roles.Remove(role);

        public bool IsAnonymousUser() => m_Anonymous;

        public bool IsRoleAssigned(IRole role) => m_Roles.Contains(role);
    }
}
