/*
 * Backs the master-secret view with property adapters for one controller. The constructor runs a
 * command that fetches the business-logic property adapters into a dictionary keyed by name.
 * CreatePropertyAdapters then wraps each UI property around the business-logic adapter of the same
 * name, if there is one, and lists the business-logic adapters it depends on. Every wrapper
 * receives the same password callback, which rewrites the displayed secret-configured value after
 * a command succeeds.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Utility;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    internal class MasterSecretViewModel : IMasterSecretViewModel
    {
        private IPropertyAdapter m_AllowEncryptMasterSecretPropertyAdapter;
        private IPropertyAdapter m_IsMasterSecretConfiguredPropertyAdapter;
        private IPropertyAdapter m_MasterSecretSetupPropertyAdapter;
        private IPropertyAdapter m_MasterSecretChangePropertyAdapter;
        private IPropertyAdapter m_MasterSecretResetPropertyAdapter;
        private IPropertyAdapter m_MasterSecretProtectAllPlcConfigData;
        /// <summary>
        /// Filled only when the fetch command returns OK; otherwise it stays null.
        /// CreatePropertyAdapters and IsPlcSecuredWithMasterSecret therefore require a successful
        /// fetch.
        /// </summary>
        private IDictionary<string, IPropertyAdapter> m_BlPropertyAdapters;
        private readonly IMasterSecretPropertyAdapterFactory m_MasterSecretPropertyAdapterFactory;
        private readonly ICoreObject m_ControllerTarget;
        /// <summary>
        /// Bound once in the constructor, so every wrapper shares the same delegate.
        /// </summary>
        private readonly Action<bool, CommonCommandResult> m_PasswordCallBack;

        #region IMasterSecretViewModel Impl

        public MasterSecretViewModel(IMasterSecretPropertyAdapterFactory masterSecretPropertyAdapterFactory, ICoreObject controllerTarget)
        {
            m_MasterSecretPropertyAdapterFactory = masterSecretPropertyAdapterFactory;
            m_ControllerTarget = controllerTarget;
            m_PasswordCallBack = SetPasswordField;
            CallCommandGetProperties();
        }

        /// <summary>
        /// The indexer lookups for ProtectPlcConfiguration, IsMasterSecretConfigured and
        /// ProtectAllPLCConfigurationData throw if those keys are missing. The wrapped names go
        /// through TryGetValue and may yield null instead. The secret-configured and
        /// protect-configuration wrappers each depend on the other's business-logic adapter.
        /// </summary>
        void IMasterSecretViewModel.CreatePropertyAdapters()
        {
            m_IsMasterSecretConfiguredPropertyAdapter = GetPropertyAdapter("IsMasterSecretConfigured",
                new List<IPropertyAdapter> { m_BlPropertyAdapters["ProtectPlcConfiguration"] });

            m_AllowEncryptMasterSecretPropertyAdapter = GetPropertyAdapter("ProtectPlcConfiguration",
                new List<IPropertyAdapter> { m_BlPropertyAdapters["IsMasterSecretConfigured"] });

            // The protect-all wrapper is created only when the utility reports the option as
            // available. Otherwise the field stays null, and so does the matching interface
            // property.
            MasterSecretUtility masterSecretUtility = new MasterSecretUtility();
            var isProtectAllPlcConfigurationDataAvailable =
                masterSecretUtility.IsProtectAllPlcConfigurationDataAvailable(m_ControllerTarget.GetConfigObject());
            if (isProtectAllPlcConfigurationDataAvailable)
            {
                m_MasterSecretProtectAllPlcConfigData = GetPropertyAdapter("ProtectAllPLCConfigurationData",
                    new List<IPropertyAdapter> {
                        m_BlPropertyAdapters["ProtectAllPLCConfigurationData"],
                        m_BlPropertyAdapters["ProtectPlcConfiguration"],
                        m_BlPropertyAdapters["IsMasterSecretConfigured"] });
            }

            // The setup wrapper lists every fetched business-logic adapter as a dependency.
            m_MasterSecretSetupPropertyAdapter = GetPropertyAdapter("PLCMasterSecretSetup", m_BlPropertyAdapters.Values.ToList());

            m_MasterSecretChangePropertyAdapter = GetPropertyAdapter("PLCMasterSecretChange",
                new List<IPropertyAdapter> { m_BlPropertyAdapters["IsMasterSecretConfigured"] });

            m_MasterSecretResetPropertyAdapter = GetPropertyAdapter("PLCMasterSecretReset",
                new List<IPropertyAdapter> { m_BlPropertyAdapters["IsMasterSecretConfigured"] });
        }

        IPropertyAdapter IMasterSecretViewModel.AllowEncryptMasterSecretAdapter => m_AllowEncryptMasterSecretPropertyAdapter;

        IPropertyAdapter IMasterSecretViewModel.MasterSecretProtectAllPlcConfigData => m_MasterSecretProtectAllPlcConfigData;

        IPropertyAdapter IMasterSecretViewModel.IsMasterSecretConfiguredAdapter => m_IsMasterSecretConfiguredPropertyAdapter;

        IPropertyAdapter IMasterSecretViewModel.MasterSecretSetupAdapter => m_MasterSecretSetupPropertyAdapter;

        IPropertyAdapter IMasterSecretViewModel.MasterSecretChangeAdapter => m_MasterSecretChangePropertyAdapter;

        IPropertyAdapter IMasterSecretViewModel.MasterSecretResetAdapter => m_MasterSecretResetPropertyAdapter;


        /// <summary>
        /// The cast requires the fetched value to be a boxed bool; a null or non-bool value throws.
        /// </summary>
        bool IMasterSecretViewModel.IsPlcSecuredWithMasterSecret()
        {
            return (bool)m_BlPropertyAdapters["IsMasterSecretConfigured"].PropertyValue;
        }
        #endregion

        #region Private method
        /// <summary>
        /// Passes null as the wrapped adapter when no business-logic adapter has that name, and
        /// null dependencies when none are given.
        /// </summary>
        private IPropertyAdapter GetPropertyAdapter(string propertyName, IEnumerable<IPropertyAdapter> depedentPropertyAdapters = null)
        {
            var masterSecretAdapter = m_BlPropertyAdapters.TryGetValue(propertyName, out IPropertyAdapter adapter) ? adapter : null;
            return m_MasterSecretPropertyAdapterFactory.CreatePropertyAdapter(propertyName, masterSecretAdapter, m_PasswordCallBack, depedentPropertyAdapters);
        }

        private IHwcnCommonCommandFactory m_CommonCommandFactory;
        /// <summary>
        /// Loaded lazily from the controller's working context and then cached. Its first use is
        /// the fetch made by the constructor.
        /// </summary>
        public IHwcnCommonCommandFactory CommonCommandFactory
        {
            get
            {
                return m_CommonCommandFactory ?? (m_CommonCommandFactory =
                            GeneralUtilities.GetWorkingContext(m_ControllerTarget).DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory", true)
                            as IHwcnCommonCommandFactory);
            }
        }
        private void CallCommandGetProperties()
        {
            var command = CommonCommandFactory.CreateCommand<IGetMasterSecretPropertiesCommand>();
            // The item must be added before Execute, because its Properties are read afterwards.
            IGetMasterSecretPropertiesCommandItem item = command.AddGetMasterSecretCommandItem(m_ControllerTarget);
            if (command.Execute() != CommonCommandResult.OK) { return; }
            m_BlPropertyAdapters = item.Properties;
        }

        /// <summary>
        /// Ignores any result other than OK. On OK it writes to the secret-configured wrapper, so
        /// it must not run before CreatePropertyAdapters has set that field. For example, isSet
        /// true gives "********", and false gives the localized PLCMasterSecretKey_Value text.
        /// </summary>
        private void SetPasswordField(bool isSet, CommonCommandResult commandResult)
        {
            if (commandResult != CommonCommandResult.OK) { return; }
            m_IsMasterSecretConfiguredPropertyAdapter.PropertyValue = isSet ? "********" : new MultiLanguageString("PLCMasterSecretKey_Value", typeof(MasterSecretResources)).ToString();
        }
        #endregion
    }
}
