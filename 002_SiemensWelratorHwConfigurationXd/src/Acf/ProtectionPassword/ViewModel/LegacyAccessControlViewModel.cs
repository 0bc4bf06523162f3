/*
 * Builds the property adapters that a legacy access-control view binds to for one CPU object. The
 * constructor creates a legacy adapter factory for the CPU and reads a nested property container
 * through the protection-access command handler. It turns that container's entries into adapters,
 * then fetches the runtime access-control adapters from an access-control command handler resolved
 * from the working context. All adapters are stored in fields during construction and exposed
 * read-only through explicit interface properties. If the nested container is absent, the legacy
 * adapters stay null while the access-control ones are still set.
 */
#region Usings

using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    internal class LegacyAccessControlViewModel : ILegacyAccessControlViewModel
    {
        private IPropertyAdapter m_AccessLevelAdapter;
        private IPropertyAdapter m_UIAccessLevelAdapter;
        private IPropertyAdapter m_FullAccessPasswordAdapter;
        private IPropertyAdapter m_ReadAccessPasswordAdapter;
        private IPropertyAdapter m_HmiAccessPasswordAdapter;
        private IPropertyAdapter m_FailsafeAccessPasswordAdapter;
        /// <summary>
        /// Holds the container's "IsFailSafe" value, not an adapter. It is passed on to several
        /// adapters and returned by IsFailSafe, and stays false when no legacy container is found.
        /// </summary>
        private bool m_FailSafeAdapter;
        private IPropertyAdapter m_AccessControlAtRuntime;
        private IPropertyAdapter m_EnableLegacyAccessControlViaAccessLevel;
        private IDictionary<string, IPropertyAdapter> m_BLPropertyAdapters;
        private IAccessControlConfigCommandHandler m_AccessControlConfigCommandHandler;

        IPropertyAdapter ILegacyAccessControlViewModel.AccessLevelAdapter
        {
            get
            {
                return m_AccessLevelAdapter;
            }
        }

        IPropertyAdapter ILegacyAccessControlViewModel.UIAccessLevelAdapter
        {
            get
            {
                return m_UIAccessLevelAdapter;
            }
        }

        IPropertyAdapter ILegacyAccessControlViewModel.FullAccessPasswordAdapter
        {
            get
            {
                return m_FullAccessPasswordAdapter;
            }
        }

        IPropertyAdapter ILegacyAccessControlViewModel.FailsafeAccessPasswordAdapter
        {
            get
            {
                return m_FailsafeAccessPasswordAdapter;
            }
        }

        IPropertyAdapter ILegacyAccessControlViewModel.AccessControlAtRuntime
        {
            get
            {
                return m_AccessControlAtRuntime;
            }
        }

        IPropertyAdapter ILegacyAccessControlViewModel.EnableLegacyAccessControlViaAccessLevel
        {
            get
            {
                return m_EnableLegacyAccessControlViaAccessLevel;
            }
        }

        IPropertyAdapter ILegacyAccessControlViewModel.ReadAccessPasswordAdapter
        {
            get
            {
                return m_ReadAccessPasswordAdapter;
            }
        }

        IPropertyAdapter ILegacyAccessControlViewModel.HmiAccessPasswordAdapter
        {
            get
            {
                return m_HmiAccessPasswordAdapter;
            }
        }

        bool ILegacyAccessControlViewModel.IsFailSafe
        {
            get
            {
                return m_FailSafeAdapter;
            }
        }

        private readonly ILegacyPropertyAdapterFactory m_PropertyAdapterFactory;
        private readonly IWorkingContext m_viewWorkingContext;

        internal LegacyAccessControlViewModel(ICoreObject cpuCommon)
        {
            IConfigBase configCommon = cpuCommon.GetConfigObject();
            ILegacyPropertyAdapterFactory propertyAdapterFactory = new LegacyPropertyAdapterFactory(cpuCommon);
            // The factory must be stored before InitializePropertyAdapters runs, because that
            // method creates every legacy adapter through this field.
            m_PropertyAdapterFactory = propertyAdapterFactory;
            InitializePropertyAdapters(configCommon);
            InitializeAccessControlPropertyAdapters(configCommon);
            m_viewWorkingContext = SecurityWizard.SecurityWizardHelper.GetViewWorkingContext();
        }

        private void InitializePropertyAdapters(IConfigBase cpuCommon)
        {
            IPropertyContainer selectedLegacyProperties;
            // Without the nested container none of the legacy adapters is created, so their
            // getters return null and IsFailSafe returns false.
            if (!TryGetLegacyControlAccessCommand(cpuCommon, out selectedLegacyProperties))
            {
                return;
            }

            // This unboxing cast throws if the entry's value is not a boxed bool.
            m_FailSafeAdapter = (bool)selectedLegacyProperties["IsFailSafe"].PropertyValue;
            // The two access-level adapters and the full-access password adapter follow the
            // container's fail-safe flag. The next three pass fixed values: true for the fail-safe
            // password, false for the read and HMI passwords.
            m_UIAccessLevelAdapter = m_PropertyAdapterFactory.CreateLegacyPropertyAdapter("AccessLevelUi", selectedLegacyProperties, m_FailSafeAdapter);
            m_AccessLevelAdapter = m_PropertyAdapterFactory.CreateLegacyPropertyAdapter("LegacyAccessLevelUi", selectedLegacyProperties, m_FailSafeAdapter);
            m_FullAccessPasswordAdapter = m_PropertyAdapterFactory.CreateLegacyPropertyAdapter("IsFullAccessPasswordConfigured", selectedLegacyProperties, m_FailSafeAdapter);
            m_FailsafeAccessPasswordAdapter = m_PropertyAdapterFactory.CreateLegacyPropertyAdapter("FailsafeAccessPasswordUi", selectedLegacyProperties, true);
            m_ReadAccessPasswordAdapter = m_PropertyAdapterFactory.CreateLegacyPropertyAdapter("ReadAccessPasswordUi", selectedLegacyProperties, false);
            m_HmiAccessPasswordAdapter = m_PropertyAdapterFactory.CreateLegacyPropertyAdapter("HmiAccessPasswordUi", selectedLegacyProperties, false);
        }

        private void InitializeAccessControlPropertyAdapters(IConfigBase cpuCommon)
        {
            // The handler factory is resolved from the working context reached through the
            // configuration object, and the handler is created for that object's core object.
            IAccessControlConfigCommandHandlerFactory accessControlConfigCommandHandlerFactory = cpuCommon.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IAccessControlConfigCommandHandlerFactory>();
            m_AccessControlConfigCommandHandler = accessControlConfigCommandHandlerFactory.Create(cpuCommon.ConfigObject.CoreObject);

            m_BLPropertyAdapters = m_AccessControlConfigCommandHandler.GetProperties();
            // The dictionary indexers throw KeyNotFoundException if the handler returns no entry
            // with these keys, so construction fails rather than leaving these two adapters null.
            m_AccessControlAtRuntime = m_BLPropertyAdapters["AccessControlAtRuntime"];
            m_EnableLegacyAccessControlViaAccessLevel = m_BLPropertyAdapters["EnableLegacyAccessControlViaAccessLevel"];

        }

        /// <summary>
        /// Returns true only when the protection-access handler reports a
        /// "ProtectionAccessContainer" property whose value is itself a property container;
        /// otherwise the out value is null.
        /// </summary>
        private bool TryGetLegacyControlAccessCommand(IConfigBase cpuCommon, out IPropertyContainer selectedLegacyProperties)
        {
            IProtectionAccessCommandHandler protectionAccessCommandHandler = cpuCommon.ConfigObject.GetWorkingContext().DlcResolver.Get<IProtectionAccessCommandHandler>();
            IPropertyContainer protectionAccessContainer = protectionAccessCommandHandler.GetProperties(cpuCommon.ConfigObject.CoreObject, new List<string>() { "ProtectionAccessContainer" });
            var protectionAccessProperty = protectionAccessContainer["ProtectionAccessContainer"];
            // A missing property and a value of another type both end up as null, through the
            // conditional and the as cast respectively.
            selectedLegacyProperties = protectionAccessProperty != null ? protectionAccessProperty.PropertyValue as IPropertyContainer : null;
            return selectedLegacyProperties != null;
        }
    }
}
