/*
 * Exposes two access-control property adapters, obtained from an adapter factory, through the
 * view-model interface. The constructor stores the factory and immediately asks it for the
 * adapters keyed "AccessControlAtRuntime" and "EnableLegacyAccessControlViaAccessLevel". The
 * fields are filled once there and are afterwards only read through the explicit interface
 * properties.
 */
#region Usings

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{

    internal class AccessProtectionViewModel : IAccessProtectionViewModel
    {
        private IPropertyAdapter m_AccessControlAtRuntime;
        private IPropertyAdapter m_LegacyAccessControlViaAccessLevel;

        private readonly VELVOTROAccessConfigurationUIAdaptersFactory m_AccessControlConfigUIAdaptersFactory;

        internal AccessProtectionViewModel(VELVOTROAccessConfigurationUIAdaptersFactory accessControlConfigUIAdaptersFactory)
        {
            // The factory has to be stored before the call below, because creating the adapters
            // goes through this field.
            m_AccessControlConfigUIAdaptersFactory = accessControlConfigUIAdaptersFactory;
            CreateAccessControlConfigurationUIAdapters();
        }

        /// <summary>
        /// These getters are reachable only through IAccessProtectionViewModel and return whatever
        /// Create produced, including null if it returned null.
        /// </summary>
        IPropertyAdapter IAccessProtectionViewModel.AccessControlAtRuntime
        {
            get
            {
                return m_AccessControlAtRuntime;
            }
        }

        IPropertyAdapter IAccessProtectionViewModel.LegacyAccessControlViaAccessLevel
        {
            get
            {
                return m_LegacyAccessControlViaAccessLevel;
            }
        }

        private void CreateAccessControlConfigurationUIAdapters()
        {
            m_AccessControlAtRuntime = m_AccessControlConfigUIAdaptersFactory.Create("AccessControlAtRuntime");
            m_LegacyAccessControlViaAccessLevel = m_AccessControlConfigUIAdaptersFactory.Create("EnableLegacyAccessControlViaAccessLevel");
        }
    }
}
