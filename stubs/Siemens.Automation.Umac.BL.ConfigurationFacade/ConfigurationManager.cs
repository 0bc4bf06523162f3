// Stand-in for the host framework: the user and access configuration of the open project (UMAC), kept in memory. It
// holds the project's own users (the anonymous user once activated) and the roles the project defines; the framework's
// password complexity settings at their defaults; the framework's system roles and the device function rights are not
// described here (none), and no UMC server is connected (no UMC users). It signs no one in.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Umac.BL.AccessControl.Administration;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;

namespace Siemens.Automation.Umac.BL.ConfigurationFacade
{
    public sealed class ConfigurationManager : IConfigurationManager
    {
        private readonly List<ProjectUser> m_Users = new List<ProjectUser>();
        private readonly List<CustomRole> m_Roles = new List<CustomRole>();
        private readonly PasswordComplexitySettings m_PasswordComplexitySettings = new PasswordComplexitySettings();

        /// <summary>Adds the anonymous user; refused when it is active already.</summary>
        public void ActivateAnonymousUser()
        {
            if (m_Users.Any(user => user.IsAnonymousUser()))
            {
                throw new UMACException("The anonymous user is active already.");
            }
            m_Users.Add(new ProjectUser(ProjectUser.AnonymousName, null, true));
        }

        /// <summary>Removes the anonymous user; refused when it is not active.</summary>
        public void DeActivateAnonymousUser()
        {
            if (m_Users.RemoveAll(user => user.IsAnonymousUser()) == 0)
            {
                throw new UMACException("The anonymous user is not active.");
            }
        }

        /// <summary>A new user of the project; refused when the name is taken.</summary>
        public IProjectUser CreateProjectUser(ProjectUserInfo userInfo)
        {
            if (m_Users.Any(user => string.Equals(user.Name, userInfo.Name, StringComparison.Ordinal)))
            {
                throw new UMACException($"A user '{userInfo.Name}' exists already.");
            }
            var created = new ProjectUser(userInfo.Name, userInfo.Password, false);
            m_Users.Add(created);
            return created;
        }

        /// <summary>A new role of the project (its id is its name); refused when the name is taken.</summary>
        public ICustomRole CreateCustomRole(CustomRoleInfo roleInfo)
        {
            if (m_Roles.Any(role => string.Equals(role.Name, roleInfo.Name, StringComparison.Ordinal)))
            {
                throw new UMACException($"A role '{roleInfo.Name}' exists already.");
            }
            var created = new CustomRole(roleInfo.Name);
            m_Roles.Add(created);
            return created;
        }

        public IEnumerable<IProjectUser> GetAllProjectUsers() => m_Users.ToList();

        public IEnumerable<IUmcUser> GetAllUmcUsers() => Enumerable.Empty<IUmcUser>();

        public IEnumerable<IRole> GetAllRoles() => m_Roles.ToList();

        public IEnumerable<IRole> GetAllSystemRoles() => Enumerable.Empty<IRole>();

        public IPasswordComplexitySettings GetPasswordComplexitySettings() => m_PasswordComplexitySettings;

        public IEnumerable<IDeviceFunctionRight> GetAvailableDeviceFunctionRightsForDevice(IUmacDevice device) => Enumerable.Empty<IDeviceFunctionRight>();
    }
}
