/*
 * Attaches the runtime account-locking feature to a CPU configuration object. InitAcf stores the
 * CPU and checks through the security-feature service whether the feature is supported. Only if it
 * is does it register three things: an edit hook that opens a custom property-page control, a
 * multicast method that supplies property adapters for common commands, and an exchange hook. The
 * exchange hook hands work to AccountLockingAtRuntimeExchangeManager. On check-only exchanges it
 * logs firmware-related messages. Otherwise it resets the lock setting after the PostCreate step.
 * PrepareRemove undoes the registrations.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRuntime
{
    [AcfAttribute("AcfAccountLockingAtRunTimeUI", 0x14, 0, 0, 0)]
    internal class AcfAccountLockingAtRunTimeUI : AcfBase
    {
        #region Private fields
        /// <summary>
        /// The CPU object set in InitAcf. Every handler reads it, so none of them can run before
        /// InitAcf has completed.
        /// </summary>
        private IConfigBase m_CpuCommon;
        /// <summary>
        /// Full type name that the DLC resolver uses to locate the factory for the property-page
        /// control.
        /// </summary>
        private const string AccountLockingAtRuntimeControlFactoryPath = "Siemens.Simatic.HwConfiguration.ModulesFramework.UI.AccountLockingAtRunTime.Factory.AccountLockingAtRuntimeControlFactory";
        /// <summary>
        /// Assigned only when InitAcf passes the feature check, which is the same path that
        /// registers the exchange handler using it.
        /// </summary>
        private IAccountLockingAtRuntimeExchangeManager m_AccountLockingAtRunExchangeManager;
        #endregion

        #region Constructor
        internal AcfAccountLockingAtRunTimeUI(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }
        #endregion

        #region IAcf implementation
        /// <summary>
        /// Initializes acf.
        /// </summary>
        /// <param name="mgr">Acf manager.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager returns before base initialization, so m_CpuCommon stays unset.
            if (mgr == null)
            {
                return;
            }

            base.InitAcf(mgr);
            m_CpuCommon = mgr.ConfigObject;

            // When the feature is unsupported, nothing is registered and the exchange manager is
            // never created.
            if (!IsAccountLockingAtRuntimeSupported())
            {
                return;
            }

            IBaseActions actions = m_CpuCommon.ConfigObject.BaseActions;

            if (actions != null)
            {
                // EditInit is triggered for both normal and embedded property-page edits.
                actions.RegisterForEditAction(new[] { EditModeValue.PropertyPage, EditModeValue.EmbeddedPropertyPage }, EditInit);
                // Joins the named multicast method. The value 5000 is passed as-is, and
                // PrepareRemove repeats it when unregistering.
                actions.RegisterMulticastMethod("GetSelectedPropertiesForCommonCommand", 5000, GetAccountLockingAtRuntimeSelectedProperties);
                actions.ExchangeInit += OnExchangeInit;
            }

            m_AccountLockingAtRunExchangeManager = new AccountLockingAtRuntimeExchangeManager();
        }

        /// <summary>
        /// Unregister
        /// </summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();

            // Removal uses the same edit modes, method name, number and delegates that InitAcf
            // registered.
            IBaseActions actions = AcfManager.ConfigObject.ConfigObject.BaseActions;

            if (actions != null)
            {
                m_CpuCommon.ConfigObject.BaseActions.UnregisterForEditAction(new[] { EditModeValue.PropertyPage, EditModeValue.EmbeddedPropertyPage }, EditInit);
                m_CpuCommon.ConfigObject.BaseActions.ExchangeInit -= OnExchangeInit;
                actions.UnregisterMulticastMethod("GetSelectedPropertiesForCommonCommand", 5000, GetAccountLockingAtRuntimeSelectedProperties);
            }
        }
        #endregion
        #region Edit methods

        /// <summary>
        /// EditInitHandler for Action Manager
        /// </summary>
        /// <param name="sender">This action</param>
        /// <param name="eventArgs">Edit handler event arguments</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Opening the dialog is deferred to the EditPrepare step of the property-page sequence
            // rather than done at init.
            eventArgs.ActionManager.RegisterForStep((int)PropertyPageSteps.EditPrepare, EditPrepare);
        }

        /// <summary> To get account locking at runtime properties</summary>
        /// <param name="methodData">Passing parameters</param>
        private void GetAccountLockingAtRuntimeSelectedProperties(IMethodData methodData)
        {
            // Both arguments are read with as-casts, so the caller must supply an
            // IEnumerable<string> and a ConfigPropertyContainer under these keys.
            IEnumerable<string> selectedProperties = methodData.Arguments[Siemens.Welrator.HwConfig.DataServices.Common.Constants.Methods.ArgKeys.SelectedProperties] as IEnumerable<string>;
            IConfigBase cpuCommon = methodData.ConfigObject;

            // A new adapter factory is built on each call from the CPU carried by the method data,
            // not from m_CpuCommon.
            IAccountLockingAtRuntimeAdapterFactory securityAdapterFactory = new AccountLockingAtRuntimeAdapterFactory(new AccountLockingAtRuntimeRole(cpuCommon.AttributeAccess), cpuCommon);
            ConfigPropertyContainer propertyContainer = methodData.Arguments[Siemens.Welrator.HwConfig.DataServices.Common.Constants.Methods.ArgKeys.PropertyContainer] as ConfigPropertyContainer;

            foreach (string selectedProperty in selectedProperties)
            {
                // The factory returns null for names it does not handle, and those names are
                // skipped.
                IPropertyAdapter propertyAdapter = securityAdapterFactory.CreatePropertyAdapter(selectedProperty);
                if (propertyAdapter != null)
                {
                    // Entries are keyed by the adapter's own PropertyName. Through TryAdd, a name
                    // already in the container is not added a second time.
                    propertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
                }
            }

            // Set to true whether or not any adapter was added.
            methodData.ReturnValue = true;
        }

        private void OnExchangeInit(object sender, ActionInitEventArgs args)
        {
            // A check-only run only produces log messages. A real exchange defers the reset until
            // after the PostCreate step.
            if (args.ActionManager.IsCheckOnly)
            {
                m_AccountLockingAtRunExchangeManager.AddExchangeLogMessage((IExchangeActionData)args.ActionData);
            }
            else
            {
                args.ActionManager.RegisterForStep((int)ActionSteps.PostCreate, OnExchangePostCreate);
            }
        }

        private void OnExchangePostCreate(int stepNo, IActionData data)
        {
            // The step delivers generic action data, which is cast to exchange data for the
            // manager.
            m_AccountLockingAtRunExchangeManager.ResetAccountLockingAtRun((IExchangeActionData)data);
        }


        #region Steps

        /// <summary>
        /// EditPrepare Step
        /// </summary>
        /// <param name="sequenceNumber">Sequence number</param>
        /// <param name="data">Action data</param>
        private void EditPrepare(int sequenceNumber, IActionData data)
        {
            // Non-edit action data is ignored.
            IEditActionData editActionData = data as IEditActionData;
            if (editActionData == null)
            {
                return;
            }

            CreateDialogController(editActionData);
        }


        #endregion Steps

        private void CreateDialogController(IEditActionData editActionData)
        {
            // Resolves the control factory by name and lets it build the control for this edit
            // action and CPU.
            m_CpuCommon.GetWorkingContext().DlcResolver
                .Get<ICustomUserControlFactory>(AccountLockingAtRuntimeControlFactoryPath)
                .CreateUserControl(editActionData, m_CpuCommon);
        }

        /// <summary> To check whether account locking at runtime is supported </summary>
        /// <returns>true if the feature is supported and false if its not supported</returns>
        private bool IsAccountLockingAtRuntimeSupported()
        {
            // Asks the security-feature service created from the CPU's attribute access whether
            // EnableLocalUserConfigurationAtRunTime is supported.
            IHwSecurityFeatureSupportFactory securityFeatureSupportFactory = m_CpuCommon.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwSecurityFeatureSupportFactory>();
            var securityFeatureSupport = securityFeatureSupportFactory.Create(m_CpuCommon.AttributeAccess);
            return securityFeatureSupport.IsSupported(HwSecurityFeatures.EnableLocalUserConfigurationAtRunTime);
        }
        #endregion
    }
}
