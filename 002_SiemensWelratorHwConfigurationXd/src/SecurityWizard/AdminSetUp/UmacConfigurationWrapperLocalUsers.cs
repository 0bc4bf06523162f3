/*
 * Lists only the project users of a CPU's configuration and tags each one as a local user. It can
 * return all of them or just those whose Roles contain m_Role. Unlike the security wizard class,
 * it never reads UMC users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Umac.BL.AccessControl.Administration;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
  internal class UmacConfigurationWrapperLocalUsers : UmacConfigurationWrapperBase
  {
    internal UmacConfigurationWrapperLocalUsers(IConfigBase cpu, IUmcUserHwcnModelFactory umcUserHwcnModelFactory)
        : base(cpu, umcUserHwcnModelFactory)
    {
    }

    public override IEnumerable<IUmcUserHwcnModel> GetAllActiveUsers()
    {
      IEnumerable<IProjectUser> projectUsers = m_ConfigurationManager.GetAllProjectUsers();
      return ConstructUmcUserHwcnModel(projectUsers, UmcUserType.LocalUser);
    }

    public override IEnumerable<IUmcUserHwcnModel> GetUsersWithFullAccessRights()
    {
      // Users without m_Role are dropped before conversion, so an empty result means no project
      // user holds that role.
      IEnumerable<IProjectUser> projectUsers = m_ConfigurationManager.GetAllProjectUsers().Where(user => user.Roles.Contains(m_Role));
      return ConstructUmcUserHwcnModel(projectUsers, UmcUserType.LocalUser);
    }
  }
}
