/*
 * Backs one check-box binding in the security wizard that switches anonymous user access on or
 * off. The constructor resolves the configuration manager, creates the helper that changes the
 * anonymous user, and then builds one ThinPropertyAdapter on the CPU core object. Reading the box
 * asks the project's users whether any is anonymous. Writing it activates or removes the anonymous
 * user, pushes the value into the adapter and records the choice as an attribute.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.ConfigurationFacade;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizardEnableAnonymousUser;
using System;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal class AnonymousUserAuthenticationViewModel : IAnonymousUserAuthenticationViewModel
    {
        private ThinPropertyAdapter m_PropertyAdapter;
        private readonly IConfigurationManager m_ConfigurationManager;
        private readonly IConfigBase m_CpuCommon;
        private readonly ISetAnonymousUserFromWizard m_SetAnonymousUser;

        /// <summary>
        /// Right checked by IsUmacConfigurationAllowed; when the check fails, the adapter is built
        /// disabled.
        /// </summary>
        private const string s_ManageUserAndRolesEngineeringRightsId = "IxsaLor.ManageUserAndRoles";

        internal AnonymousUserAuthenticationViewModel(IConfigBase cpuCommon)
        {
            m_ConfigurationManager = cpuCommon.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IConfigurationManager>();
            m_CpuCommon = cpuCommon;
            m_SetAnonymousUser = new SetAnonymousUserFromWizard(cpuCommon);
            // Must stay last: building the adapter calls IsUmacConfigurationAllowed, which reads
            // m_CpuCommon, so moving this above the field assignments would dereference a null
            // field.
            InitializePropertyAdapters(cpuCommon);
        }

        IPropertyAdapter IAnonymousUserAuthenticationViewModel.EnableAnonymousAccessControlAdapter => m_PropertyAdapter;

        private void InitializePropertyAdapters(IConfigBase cpuCommonModule)
        {
            // Enable is assigned a bool once here, so a change in engineering rights after
            // construction does not change this adapter's Enable.
            m_PropertyAdapter = new ThinPropertyAdapter(this, cpuCommonModule.CoreObject)
            {
                PropertyName = "EnableAnonymousEvtaLindapter",
                PropertyType = typeof(bool),
                AttributesToObserve = new[]
                    {
                        "EnableAnonymousUserOnWizard"
                    }

                ,
                Enable = IsUmacConfigurationAllowed(),
                GetHandler = GetAnonymousAccessOnWizard,
                SetHandler = SetAnonymousUserAccessOnWizard
            };
        }

        private bool IsUmacConfigurationAllowed()
        {
            var accessControl = m_CpuCommon.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IAccessControlCheckFacade>();
            return accessControl.Check(s_ManageUserAndRolesEngineeringRightsId);
        }

        private void SetAnonymousUserAccessOnWizard(PropertyAdapterBase adapter, object propertyValue)
        {
            // Convert.ToBoolean turns null into false and parses the strings True and False; any
            // other string throws FormatException.
            var isChecked = Convert.ToBoolean(propertyValue, CultureInfo.InvariantCulture);

            if (isChecked)
            {
                m_SetAnonymousUser.ActivateAnonymousUserAndAssignSystemRole();
            }
            else
            {
                m_SetAnonymousUser.RemoveRoleAndDeactivateAnonymousUser();
            }

            m_PropertyAdapter.PropertyValue = isChecked;
            adapter.Refresh();

            /* Store the result for the information if the anonymous user should be activated on the wizard or not */
            m_CpuCommon.AttributeAccess.SetAnyAttribute("EnableAnonymousUserOnWizard", isChecked);
        }

        private object GetAnonymousAccessOnWizard(PropertyAdapterBase adapter)
        {
            // The box reflects the project's users, not the stored attribute: it is true as soon
            // as any project user is anonymous, and false for an empty user list.
            return m_ConfigurationManager.GetAllProjectUsers().Any(x => x.IsAnonymousUser());
        }
    }
}
