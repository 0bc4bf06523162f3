using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Administration;
using Siemens.Automation.Umac.BL.ConfigurationFacade;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard;
using System.Linq;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizardEnableAnonymousUser
{
    /// <summary>
    /// Turns on anonymous access with the operator role, or reverses that.
    /// </summary>
    internal class SetAnonymousUserFromWizard : ISetAnonymousUserFromWizard
    {
        /// <summary> FeedBack Service Id </summary>
        private const string m_FeedBackServiceId = "EnableAnonymousUserAuthentication";

        /// <summary> Enable Anonymous User Msg Box</summary>
        private const string m_FeedBackMessageId = "MSG_ENABLE_ANONYMOUS_USER";

        /// <summary> Role of the Anonymous User</summary>
        private const string m_PlcOperatorRole = "PLCOperator";

        private readonly IConfigBase m_CpuCommon;
        private IConfigurationManager m_ConfigurationManager;
        private readonly IRole m_Role;

        internal SetAnonymousUserFromWizard(IConfigBase cpuCommon)
        {
            m_CpuCommon = cpuCommon;
            m_ConfigurationManager =
                m_CpuCommon.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IConfigurationManager>();
            
            // The result is null when no system role has the "PLCOperator" id.
            m_Role = m_ConfigurationManager.GetAllSystemRoles().FirstOrDefault(x => x.Id.Equals(m_PlcOperatorRole, System.StringComparison.Ordinal));
        }

        #region interface ISetAnonymousUserFromWizard

        /// <summary>
        /// The warning is logged before activation, and the role is assigned only after activation
        /// succeeds.
        /// </summary>
        void ISetAnonymousUserFromWizard.ActivateAnonymousUserAndAssignSystemRole()
        {
            try
            {
                // show feedback of reduced security
                ShowReducedSecurityWarning();

                m_ConfigurationManager.ActivateAnonymousUser();
                AssignRoleToAnonymousUser();
            }
            catch (UMACException)
            {
                //The Anonymous user is in someway already enabled, if this is taking place redo the role assignation just in case is enabled but without role
                AssignRoleToAnonymousUser();
            }
        }

        /// <summary>
        /// The role is removed before deactivation so the anonymous user is not left disabled while
        /// it still holds operator rights.
        /// </summary>
        void ISetAnonymousUserFromWizard.RemoveRoleAndDeactivateAnonymousUser()
        {
            try
            {
                RemoveRoleToAnonymousUser();
                m_ConfigurationManager.DeActivateAnonymousUser();
            }
            catch (UMACException)
            {
                // The Anonymous user is in someway already disabled, if this is taking place redo the role removal
                RemoveRoleToAnonymousUser();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Assign a role to a user (if it is not assigned yet)
        /// </summary>
        private void AssignRoleToAnonymousUser()
        {
            IProjectUser anonymousUser = GetAnonymousUser();

            // Does nothing when no anonymous user exists or the role is already assigned, so
            // calling this twice is harmless.
            if (anonymousUser != null && !anonymousUser.IsRoleAssigned(m_Role))
            {
                anonymousUser.AddRole(m_Role);
            }
        }

        /// <summary>
        /// Removes a role from a user (if it is assigned)
        /// </summary>
        private void RemoveRoleToAnonymousUser()
        {
            IProjectUser anonymousUser = GetAnonymousUser();

            if (anonymousUser != null && anonymousUser.IsRoleAssigned(m_Role))
            {
                anonymousUser.RemoveRole(m_Role);
            }
        }

        /// <summary>
        /// Returns the first project user marked as anonymous, or null when there is none.
        /// </summary>
        private IProjectUser GetAnonymousUser()
        {
            return m_ConfigurationManager.GetAllProjectUsers().FirstOrDefault(x => x.IsAnonymousUser());
        }

        private void ShowReducedSecurityWarning()
        {
            IFeedbackContext context = m_CpuCommon.HwcnBasicsFacade.FeedbackService.DefaultContext;
            context.TitleMultiLanguageString = new MultiLanguageString(SecurityWizardResources.EnableAnonymousUserMsgBoxHeader);

            // Logs the message with every display obligatory, so the user must acknowledge the
            // warning before the method returns.
            context.Log(m_FeedBackServiceId, m_FeedBackMessageId,
                DisplayStrategy.AllObligatory, new MessageCellParameters(null, "", false, null));
        }
        #endregion
    }
}
