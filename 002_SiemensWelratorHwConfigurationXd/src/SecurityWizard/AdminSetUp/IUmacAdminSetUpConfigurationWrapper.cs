using System.Collections.Generic;
using System.Linq;
using System;
using AttributeAccessCode = Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;
using Siemens.Automation.Umac.BL.AccessControl.Administration;
using Siemens.Automation.Umac.BL.ConfigurationFacade;
using Siemens.Automation.Umac.BL.UserManagement.Administration;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IUmacAdminSetUpConfigurationWrapper
    {
        void RemoveFullAccessRoleofUser(IUser user);

        void AssignFullAccessRoleToUser(IUser user);

        IUser GetUserBasedOnTypeAndName(UmcUserType type, string userName);

        /// <summary>The users that can be picked (those of the project, or also the server's).</summary>
        IEnumerable<IUmcUserHwcnModel> GetAllActiveUsers();

        /// <summary>The users that have the CPU's administrator role.</summary>
        IEnumerable<IUmcUserHwcnModel> GetUsersWithFullAccessRights();
    }
}
