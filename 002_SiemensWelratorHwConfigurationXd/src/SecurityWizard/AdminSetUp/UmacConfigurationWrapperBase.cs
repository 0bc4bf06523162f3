/*
 * Shared base for wrappers that let the admin setup grant or revoke a full-access role and look up
 * users in the UMAC configuration. The constructor resolves the configuration manager from the
 * CPU's working context, then picks the role once based on the CPU's failsafe attribute; both are
 * kept for the wrapper's lifetime. Subclasses supply the lists of active users and full-access
 * users, and they can turn UMAC users into display models through ConstructUmcUserHwcnModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Umac.BL.AccessControl.Administration;
using Siemens.Automation.Umac.BL.ConfigurationFacade;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;
using AttributeAccessCode = Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal abstract class UmacConfigurationWrapperBase : IUmacAdminSetUpConfigurationWrapper
    {
        private readonly IUmcUserHwcnModelFactory m_UmcUserHwcnModelFactory;
        protected readonly IConfigBase m_Cpu;
        protected readonly IConfigurationManager m_ConfigurationManager;
        protected readonly IRole m_Role;

        protected UmacConfigurationWrapperBase(IConfigBase cpu, IUmcUserHwcnModelFactory umcUserHwcnModelFactory)
        {
            m_UmcUserHwcnModelFactory = umcUserHwcnModelFactory;
            m_Cpu = cpu;
            // The manager must be set before the role lookup below, because that lookup queries it
            // for system roles.
            m_ConfigurationManager =
                Basics.Utilities.GeneralUtilities.GetWorkingContext(cpu).DlcResolver.Get<IConfigurationManager>();
            // The role is chosen once here, so a later change to the CPU's failsafe attribute does
            // not change the role this wrapper adds or removes. m_Role is null when no system role
            // has the chosen id.
            m_Role = FetchRoleNameAndFunctionRightByPlcType();
        }

        #region interface IUmacAdminSetUpConfigurationWrapper
        void IUmacAdminSetUpConfigurationWrapper.RemoveFullAccessRoleofUser(IUser user)
        {
            user.RemoveRole(m_Role);
        }

        void IUmacAdminSetUpConfigurationWrapper.AssignFullAccessRoleToUser(IUser user)
        {
            user.AddRole(m_Role);
        }

        IUser IUmacAdminSetUpConfigurationWrapper.GetUserBasedOnTypeAndName(UmcUserType type, string userName)
        {
            // The type picks the source list: LocalUser searches the project users, and every
            // other type searches the UMC users. Names match ordinally and case-sensitively, so
            // "Admin" does not find "admin", and null comes back when no user matches.
            if (UmcUserType.LocalUser == type)
            {
                return m_ConfigurationManager.GetAllProjectUsers().FirstOrDefault(x => x.Name.Equals(userName, StringComparison.Ordinal));
            }
            else
            {
                return m_ConfigurationManager.GetAllUmcUsers().FirstOrDefault(x => x.Name.Equals(userName, StringComparison.Ordinal));
            }
        }
        #endregion interface IUmacAdminSetUpConfigurationWrapper

        /// <summary>
        /// Reads the failsafe attribute as an unsigned integer. Only a successful read of exactly 1
        /// selects PLCFAdministrator; a failed read or any other value, for example 2 or 0, selects
        /// PLCAdministrator.
        /// </summary>
        private IRole FetchRoleNameAndFunctionRightByPlcType()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            uint failsafeSuppoted = m_Cpu.AttributeAccess.GetAnyAttribute<uint>(
                "Failsafe_Supported_F_Par_Version", code);

            if (!code.IsOkay || failsafeSuppoted != 1)
            {
                return m_ConfigurationManager.GetAllSystemRoles().FirstOrDefault(x => x.Id.Equals("PLCAdministrator", StringComparison.Ordinal));
            }

           return m_ConfigurationManager.GetAllSystemRoles().FirstOrDefault(x => x.Id.Equals("PLCFAdministrator", StringComparison.Ordinal));
        }

        /// <summary>
        /// Builds one model per user in input order, taking only each user's name and tagging every
        /// model with the single type passed in. An empty input gives an empty list.
        /// </summary>
        protected IEnumerable<IUmcUserHwcnModel> ConstructUmcUserHwcnModel(IEnumerable<IUser> umcUsers, UmcUserType typeOfUmcUser)
        {
            List<IUmcUserHwcnModel> models = new List<IUmcUserHwcnModel>();
            foreach (IUser umcUser in umcUsers)
            {
                models.Add(m_UmcUserHwcnModelFactory.Create(umcUser.Name, typeOfUmcUser));
            }
            return models;
        }

        public abstract IEnumerable<IUmcUserHwcnModel> GetAllActiveUsers();
        public abstract IEnumerable<IUmcUserHwcnModel> GetUsersWithFullAccessRights();
    }
}
