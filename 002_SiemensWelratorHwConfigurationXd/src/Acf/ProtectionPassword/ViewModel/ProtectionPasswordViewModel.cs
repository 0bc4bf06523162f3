/*
 * Builds the property adapters for the protection-password view of one CPU configuration object.
 * The constructor stores the injected adapter factory and runs a get-properties command for the
 * names in m_RequiredProperties. It creates three UI adapters from the returned container, then
 * obtains the runtime access-control adapters from an access-control command handler. Adapters are
 * assigned only during construction and are read through explicit interface properties. If the
 * command fails, the three UI adapters stay null while the access-control adapters are still set.
 */
#region Usings

using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{

    internal class ProtectionPasswordViewModel : IProtectionPasswordViewModel
    {
        private IPropertyAdapter m_AccessLevelAdapter;
        private IPropertyAdapter m_FullAccessPasswordAdapter;
        private IPropertyAdapter m_FailsafeAccessPasswordAdapter;
        private readonly IProtectionPropertyAdapterFactory m_PropertyAdapterFactory;
        private IPropertyAdapter m_AccessControlAtRuntime;
        private IPropertyAdapter m_EnableLegacyAccessControlViaAccessLevel;
        private IDictionary<string, IPropertyAdapter> m_BLPropertyAdapters;
        private IAccessControlConfigCommandHandler m_AccessControlConfigCommandHandler;
        /// <summary>
        /// Names requested in the single get-selected-properties command item whose result feeds
        /// the adapter factory.
        /// </summary>
        private readonly IList<string> m_RequiredProperties = new List<string>()
        {
            "AccessLevelProtection",
            "IsAccessLevelPasswordConfigured",
            "IsFailSafeAccessLevelPasswordConfigured",
            "AccessControlAtRuntime",
            "EnableLegacyAccessControlViaAccessLevel"
        };

        IPropertyAdapter IProtectionPasswordViewModel.AccessLevelAdapter
        {
            get
            {
                return m_AccessLevelAdapter;
            }
        }

        IPropertyAdapter IProtectionPasswordViewModel.FullAccessPasswordAdapter
        {
            get
            {
                return m_FullAccessPasswordAdapter;
            }
        }

        IPropertyAdapter IProtectionPasswordViewModel.FailsafeAccessPasswordAdapter
        {
            get
            {
                return m_FailsafeAccessPasswordAdapter;
            }
        }

        IPropertyAdapter IProtectionPasswordViewModel.AccessControlAtRuntime
        {
            get
            {
                return m_AccessControlAtRuntime;
            }
        }

        IPropertyAdapter IProtectionPasswordViewModel.EnableLegacyAccessControlViaAccessLevel
        {
            get
            {
                return m_EnableLegacyAccessControlViaAccessLevel;
            }
        }

        internal ProtectionPasswordViewModel(IConfigObject cpuCommon, IProtectionPropertyAdapterFactory propertyAdapterFactory)
        {            
            // The factory must be stored before InitializePropertyAdapters, which creates all
            // three UI adapters through it.
            m_PropertyAdapterFactory = propertyAdapterFactory;
            InitializePropertyAdapters(cpuCommon);
            InitializeAccessControlPropertyAdapters(cpuCommon);
        }

        private void InitializePropertyAdapters(IConfigBase cpuCommon)
        {
            IPropertyContainer selectedProperties;
            // On a failed command no UI adapter is created, and their interface getters return
            // null.
            if (!TryGetPropertiesCommand(cpuCommon, out selectedProperties))
            {
                return;
            }
            // The flag reflects only whether the container has an entry of that name, not the
            // entry's value: an entry holding false still yields true.
            bool isFailSafeAccessLevelPasswordConfigured = selectedProperties["IsFailSafeAccessLevelPasswordConfigured"] != null ;

            m_AccessLevelAdapter = m_PropertyAdapterFactory.CreatePropertyAdapter("AccessLevelUi", selectedProperties, isFailSafeAccessLevelPasswordConfigured);
            // The full-access and fail-safe password adapters always receive false for the flag
            // that the access-level adapter gets from the line above.
            m_FullAccessPasswordAdapter = m_PropertyAdapterFactory.CreatePropertyAdapter("FullAccessPasswordUi", selectedProperties, false);
            m_FailsafeAccessPasswordAdapter = m_PropertyAdapterFactory.CreatePropertyAdapter("FailsafeAccessPasswordUi", selectedProperties, false);
        }

        private void InitializeAccessControlPropertyAdapters(IConfigBase cpuCommon)
        {
            // Runs even when the command above failed, so the two access-control adapters are set
            // either way.
            IAccessControlConfigCommandHandlerFactory accessControlConfigCommandHandlerFactory = cpuCommon.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IAccessControlConfigCommandHandlerFactory>();
            m_AccessControlConfigCommandHandler = accessControlConfigCommandHandlerFactory.Create(cpuCommon.ConfigObject.CoreObject);

            m_BLPropertyAdapters = m_AccessControlConfigCommandHandler.GetProperties();
            // Missing keys throw KeyNotFoundException from the dictionary indexer and abort
            // construction.
            m_AccessControlAtRuntime = m_BLPropertyAdapters["AccessControlAtRuntime"];
            m_EnableLegacyAccessControlViaAccessLevel = m_BLPropertyAdapters["EnableLegacyAccessControlViaAccessLevel"];

        }

        private bool TryGetPropertiesCommand(IConfigBase cpuCommon, out IPropertyContainer selectedProperties)
        {
            // The command factory is loaded by type name from the working context's DlcManager and
            // cast with as, and one command is created from it.
            IGetPropertiesCommand getPropertiesCommand = (cpuCommon.ConfigObject.GetWorkingContext().DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory", true)
                as IHwcnCommonCommandFactory).CreateCommand<IGetPropertiesCommand>();
            IGetSelectedPropertiesCommandItem selectedPropertiesCommand = getPropertiesCommand.AddGetSelectedPropertiesCommandItem(cpuCommon.ConfigObject.CoreObject, m_RequiredProperties);
            CommonCommandResult commandResult = getPropertiesCommand.Execute();
            // Properties is read whatever the outcome; only the return value tells whether it can
            // be used.
            selectedProperties = selectedPropertiesCommand.Properties;
            return (commandResult == CommonCommandResult.cmdSucceeded);
        }
    }
}
