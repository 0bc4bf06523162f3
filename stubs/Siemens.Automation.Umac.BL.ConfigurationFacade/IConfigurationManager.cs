// Stand-in for the host framework: the user and access configuration of a project (users, roles,
// password policies).
namespace Siemens.Automation.Umac.BL.ConfigurationFacade
{
    public interface IConfigurationManager
    {
        void ActivateAnonymousUser();

        void DeActivateAnonymousUser();

        Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.IProjectUser CreateProjectUser(Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.ProjectUserInfo userInfo);

        Siemens.Automation.Umac.BL.AccessControl.Administration.ICustomRole CreateCustomRole(Siemens.Automation.Umac.BL.AccessControl.Administration.CustomRoleInfo roleInfo);

        System.Collections.Generic.IEnumerable<Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.IProjectUser> GetAllProjectUsers();

        System.Collections.Generic.IEnumerable<Siemens.Automation.Umac.BL.UserManagement.Administration.IUmcUser> GetAllUmcUsers();

        System.Collections.Generic.IEnumerable<Siemens.Automation.Umac.BL.AccessControl.Administration.IRole> GetAllRoles();

        System.Collections.Generic.IEnumerable<Siemens.Automation.Umac.BL.AccessControl.Administration.IRole> GetAllSystemRoles();

        Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement.IPasswordComplexitySettings GetPasswordComplexitySettings();

        /// <summary>The function rights roles can be given on the device.</summary>
        System.Collections.Generic.IEnumerable<Siemens.Automation.Umac.BL.AccessControl.Administration.IDeviceFunctionRight> GetAvailableDeviceFunctionRightsForDevice(Siemens.Automation.Umac.BL.AccessControl.Administration.IUmacDevice device);
    }
}
