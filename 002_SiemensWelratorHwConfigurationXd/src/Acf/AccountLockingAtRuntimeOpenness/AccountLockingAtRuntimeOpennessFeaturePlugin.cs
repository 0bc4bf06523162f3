/*
 * Exposes the account-locking-at-runtime settings as four Openness attributes on a PLC feature.
 * The feature is offered only when its check passes: the feature toggle is on, the CPU has a
 * CPU-common child, and that child reports account-locking hardware security support. The check
 * stores the CPU, and each attribute's adapter lookup later reads properties from that stored CPU.
 * Attach assigns the lookup delegate that Initialize hands to every attribute provider, so Attach
 * must run before Initialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRuntimeOpenness
{
    internal class AccountLockingAtRuntimeOpennessFeaturePlugin : Basics.Basics.DlcBase, Basics.Services.Openness.Configurable.IHwcnOpennessFeaturePlugin
    {
        /// <summary>
        /// Overwritten on every adapter lookup; it holds only the most recently fetched container.
        /// </summary>
        private IPropertyContainer m_BlPropertyContainer;
        /// <summary>
        /// Set by the support check and read by every later adapter lookup, so it refers to the
        /// last CPU checked past the toggle.
        /// </summary>
        private ICoreObject m_CoreObject;
        /// <summary>
        /// Position number used to locate the CPU-common child under the PLC object.
        /// </summary>
        private const int m_CpuCommonPosition = 5;
        /// <summary>
        /// Stays null until Attach runs; attribute providers created earlier receive null.
        /// </summary>
        private Func<string, IPropertyAdapter> m_GetBlAdapter;

        public string FeatureName => "Siemens.Engineering.HW.Features.PlcAccountLockingAtRuntimeFeature";
        public string BrowsableTypeName => GetType().FullName;

        /// <summary>
        /// The framework calls this with a CPU object to decide whether the feature applies.
        /// </summary>
        Predicate<ICoreObject> IHwcnOpennessFeaturePlugin.CheckMethod => CheckAccountLockingAtRuntimeSupported;

        public void Initialize(Basics.Services.Openness.Configurable.IHwcnOpennessConfigurableFeature feature)
        {
            ProvideAttribute(feature, AccountLockingAtRuntimeConstants.EnableLockUserAccountAtRunTime, typeof(bool));
            ProvideAttribute(feature, AccountLockingAtRuntimeConstants.NumberOfFailedLoginAttempts, typeof(uint));
            ProvideAttribute(feature, AccountLockingAtRuntimeConstants.LoginRetryInterval, typeof(uint));
            ProvideAttribute(feature, AccountLockingAtRuntimeConstants.LockAccountForDuration, typeof(uint));
        }

        /// <summary>
        /// Returns a fresh instance with no delegate or stored CPU, so it needs its own Attach.
        /// </summary>
        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            return new AccountLockingAtRuntimeOpennessFeaturePlugin();
        }

        public override bool Attach(Automation.Basics.IWorkingContext workingContext)
        {
            m_GetBlAdapter = GetAdapter;
            return base.Attach(workingContext);
        }

        /// <summary>
        /// Returns null when either the properties facade or the container is missing, because of
        /// the null-conditional steps.
        /// </summary>
        private IPropertyAdapter GetAdapter(string adapterName)
        {
            m_BlPropertyContainer = GetAccountLockingAtRuntimePropertyContainer(adapterName);
            return m_BlPropertyContainer?[adapterName];
        }

        private IPropertyContainer GetAccountLockingAtRuntimePropertyContainer(string adapterName)
        {
            // Asks the facade for a container holding only the single requested property.
            var hwcnGetPropertiesFacade = Basics.Utilities.GeneralUtilities.GetWorkingContext(m_CoreObject).DlcResolver.Get<BasicsPure.Infra.IHwcnGetPropertiesFacade>();
            return hwcnGetPropertiesFacade?.GetHumanReadablePropertyContainer(m_CoreObject, new List<string> { adapterName });
        }

        private ICoreObject GetCpuCommon(ICoreObject plcCoreObject)
        {
            return Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(plcCoreObject, m_CpuCommonPosition);
        }

        private bool CheckAccountLockingAtRuntimeSupported(ICoreObject cpuCoreObject)
        {
            if (!IsAccountLockingFeatureToggleEnabled())
            {
                return false;
            }

            // Stored before the CPU-common lookup, so it keeps this CPU even when a later step
            // returns false.
            m_CoreObject = cpuCoreObject;
            var cpuCommonCoreObject = GetCpuCommon(m_CoreObject);
            if (cpuCommonCoreObject == null)
            {
                return false;
            }

            var cpuCommonConfigObject = cpuCommonCoreObject.GetConfigObject();
            if (!IsAccountLockingFeatureSupported(cpuCommonConfigObject))
            {
                return false;
            }

            return true;
        }

        private bool IsAccountLockingFeatureToggleEnabled()
        {
            return Automation.Features.FeatureSet.Current.IsEnabled(AccountLockingAtRuntimeConstants.AccountLockingAtRuntimeFeatureId);
        }

        /// <summary>
        /// Builds a security-feature support object from the CPU-common attribute access and asks
        /// it about account locking.
        /// </summary>
        private bool IsAccountLockingFeatureSupported(Basics.Basics.IConfigObject cpuCommonConfigObject)
        {
            return Basics.Utilities.GeneralUtilities.GetWorkingContext(m_CoreObject).DlcResolver.Get<XddBusinessLogic.ProtectionAndSecurity.UMC.IHwSecurityFeatureSupportFactory>().Create(cpuCommonConfigObject.AttributeAccess).IsSupported(BusinessLogic.Constants.AttributeValues.HwSecurityFeatures.AccountLocking);
        }

        /// <summary>
        /// The cast assumes the feature also implements the browsable interface; otherwise it
        /// throws InvalidCastException.
        /// </summary>
        private void ProvideAttribute(Basics.Services.Openness.Configurable.IHwcnOpennessConfigurableFeature feature, string attributeName, Type type)
        {
            ((Basics.Services.Openness.Configurable.IHwcnOpennessConfigurableBrowsable)feature).ProvideAttribute(new AccountLockingAtRuntimeAttributeExtensionProvider(attributeName, type, m_GetBlAdapter));
        }
    }
}
