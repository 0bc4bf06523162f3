/*
 * Builds the user lists that the security wizard shows for a CPU's configuration by merging
 * project users, tagged as local users, with UMC users, tagged as central users. It can return
 * every user or only those whose Roles contain m_Role. Both sources come from the inherited
 * m_ConfigurationManager, and the inherited ConstructUmcUserHwcnModel turns them into models, so
 * the base constructor must have set these up first.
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
  internal class UmacAdminSetUpForSecurityWizard : UmacConfigurationWrapperBase
  {
    internal UmacAdminSetUpForSecurityWizard(IConfigBase cpu, IUmcUserHwcnModelFactory umcUserHwcnModelFactory)
        : base(cpu, umcUserHwcnModelFactory)
    {
    }

    public override IEnumerable<IUmcUserHwcnModel> GetAllActiveUsers()
    {
      // The empty list only gives Concat a starting sequence, so the result lists project users
      // first and then central users.
      List<IUmcUserHwcnModel> allListedUsers = new List<IUmcUserHwcnModel>();
      IEnumerable<IProjectUser> projectUsers = m_ConfigurationManager.GetAllProjectUsers();
      IEnumerable<IUmcUserHwcnModel> userHwcnModels = ConstructUmcUserHwcnModel(projectUsers, UmcUserType.LocalUser);

      IEnumerable<IUmcUser> centralUsers = m_ConfigurationManager.GetAllUmcUsers();
      IEnumerable<IUmcUserHwcnModel> centralUserHwcnModels = ConstructUmcUserHwcnModel(centralUsers, UmcUserType.CentralUser);
      // Concat is deferred, so the joined sequence is built only when the caller enumerates it.
      return allListedUsers.Concat(userHwcnModels).Concat(centralUserHwcnModels);
    }

    public override IEnumerable<IUmcUserHwcnModel> GetUsersWithFullAccessRights()
    {
      // The same m_Role filter is applied to both sources, and a user whose Roles lack it is
      // dropped from both.
      IEnumerable<IProjectUser> projectUsers = m_ConfigurationManager.GetAllProjectUsers().Where(user => user.Roles.Contains(m_Role));
      IEnumerable<IUmcUser> centralProjectUsers = m_ConfigurationManager.GetAllUmcUsers().Where(user => user.Roles.Contains(m_Role));
      return new List<IUmcUserHwcnModel>()
        .Concat(ConstructUmcUserHwcnModel(projectUsers, UmcUserType.LocalUser))
        .Concat(ConstructUmcUserHwcnModel(centralProjectUsers, UmcUserType.CentralUser));
    }
  }
}
