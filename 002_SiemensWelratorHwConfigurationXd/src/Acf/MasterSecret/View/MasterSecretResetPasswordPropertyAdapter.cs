/*
 * Drives the reset button of the master-secret setup page, which counts as enabled only while
 * every dependent adapter's value converts to true. Assigning PropertyValue first runs the reset
 * flow: when enabled, a confirmation popup is raised through the feedback service under a
 * temporarily swapped title, and on Yes the reset command runs, the callback gets false and
 * Success, and the reset is logged. The base value is stored afterwards whether or not the reset
 * ran. Subscribing to PropertyChanged also hooks every dependent adapter, so any change there
 * refreshes this adapter and recomputes its state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret.Telemetry;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    /// <summary>
    /// Class to hold the button adapter for the reset button of the password change setup page
    /// </summary>
    internal class MasterSecretResetPasswordPropertyAdapter : BaseMasterSecretUIAdapter
    {
        /// <summary>
        /// Null when the constructor gets null; GetEnableStatus then yields false, but ReadOnly
        /// indexes element 0 and so requires a non-null list with at least one adapter.
        /// </summary>
        private readonly IList<IPropertyAdapter> m_DependentPropertyAdapters;

        /// <summary>
        /// Command handler which holds the methods to communicate with the backend
        /// </summary>
        private readonly MasterSecretCommonCommandHandler m_CommandHandler;

        /// <summary>
        /// Application callback to enable the userprojectpmservice to the extend of setting the passwords according to the result of the operation
        /// </summary>
        private readonly Action<bool, CommonCommandResult> m_CallPasswordConfigCallBack;

        /// <summary>
        /// Hwcn BasicsFacade
        /// </summary>
        private readonly IHwcnBasicsFacade m_HwcnFacade;

        private readonly IMasterSecretLogger m_MasterSecretLogger;

        internal MasterSecretResetPasswordPropertyAdapter(MasterSecretCommonCommandHandler commandHandler, IEnumerable<IPropertyAdapter> dependentPropertyAdapters,
            object callPasswordConfigCallBack, IHwcnBasicsFacade hwcnFacade, IMasterSecretLogger masterSecretLogger,
            string orderNumber, string objectId, string projectId) :
            base("PLCMasterSecretReset",
                typeof(bool), "ResetButton", MasterSecretResources.ResetButton_HelpId, orderNumber, objectId, projectId)
        {
            m_CommandHandler = commandHandler;
            m_DependentPropertyAdapters = dependentPropertyAdapters?.ToList();
            // The callback arrives as object; if it is not exactly an Action<bool,
            // CommonCommandResult> the cast gives null and the callback step of a reset is
            // skipped.
            m_CallPasswordConfigCallBack = callPasswordConfigCallBack as Action<bool, CommonCommandResult>;
            m_HwcnFacade = hwcnFacade;
            m_MasterSecretLogger = masterSecretLogger;
        }

        /// <summary>
        /// The Enable property.
        /// </summary>
        public override bool Enable
        {
            // Enable is recomputed from the dependents on every read; a value assigned through the
            // setter reaches the base but is not what this getter returns.
            get => GetEnableStatus();
            set => base.Enable = value;
        }

        /// <summary>
        /// The ReadOnly property.
        /// </summary>
        public override bool ReadOnly
        {
            // Read-only state is taken from the first dependent adapter only; the other dependents
            // do not affect it.
            get => m_DependentPropertyAdapters[0].ReadOnly;
            set => base.ReadOnly = value;
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public override object PropertyValue
        {
            get => base.PropertyValue;

            set
            {
                // The boolean returned by the reset flow is discarded, so the assignment below
                // also happens when the button is disabled or the user declines.
                ValidateCurrentValueOnReset();
                base.PropertyValue = value;
            }
        }

        /// <summary>
        /// The PropertyChanged event.
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                base.PropertyChanged += value;

                // Each added handler subscribes the dependent handler once more on every
                // dependent, so with two subscribers a single dependent change triggers two
                // refreshes.
                if (null != m_DependentPropertyAdapters)
                {
                    foreach (var dependentPropertyAdapter in m_DependentPropertyAdapters)
                    {
                        dependentPropertyAdapter.PropertyChanged += DependentPropertyAdapter_PropertyChanged;
                    }
                }
            }

            remove
            {
                base.PropertyChanged -= value;

                if (null != m_DependentPropertyAdapters)
                {
                    foreach (var dependentPropertyAdapter in m_DependentPropertyAdapters)
                    {
                        dependentPropertyAdapter.PropertyChanged -= DependentPropertyAdapter_PropertyChanged;
                    }
                }
            }
        }

        private void DependentPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Refreshing with PropertyChangedReason.All lets bound views read Enable and ReadOnly
            // again after a dependent value changes.
            Refresh(PropertyChangedReason.All, true);
        }

        private bool ValidateCurrentValueOnReset()
        {
            if (GetEnableStatus())
            {
                if (ConfirmationBeforeReset() == ConfirmationResult.Yes)
                {
                    // The reset command is skipped when no command handler was supplied, but the
                    // callback and the logging below still run.
                    m_CommandHandler?.CallResetSecretPasswordCommand();
                    m_CallPasswordConfigCallBack?.Invoke(false, CommonCommandResult.Success);
                    m_MasterSecretLogger.ResetPassword(m_OrderNumber, m_ObjectId, m_ProjectId);
                    return true;
                }

                return false;
            }

            return false;
        }

        private bool GetEnableStatus()
        {
            // Null dependents give false; an empty list gives true because All holds vacuously.
            // Example: values true and "True" both convert to true and enable the button, while a
            // null value converts to false and disables it.
            return m_DependentPropertyAdapters?.All(p=> Convert.ToBoolean(p.PropertyValue)) ?? false;
        }

        private ConfirmationResult ConfirmationBeforeReset()
        {
            var feedbackContext = m_HwcnFacade.FeedbackService.DefaultContext;
            var modifiedTitle = new MultiLanguageString("CC_Reset_PMS_Title",
                typeof(MasterSecretResources));

            // The default context's title is shared, so it is saved here and put back after the
            // popup.
            var originalTitle = feedbackContext.TitleMultiLanguageString;

            feedbackContext.TitleMultiLanguageString = modifiedTitle;

            // Stays NoButtonClicked when Log returns no entry, which the caller treats as not
            // confirmed.
            var confirmationRes = ConfirmationResult.NoButtonClicked;

            // Log shows the confirmation popup for the given message id and returns an entry whose
            // ConfirmationResult carries the user's choice.
            var confirmationService = feedbackContext.Log("AcfMasterSecret-Feedback", "CC_ConfirmationService_Popup", DisplayStrategy.Auto);
            if (confirmationService != null)
            {
                confirmationRes = confirmationService.ConfirmationResult;
            }

            // Restoring the title keeps later messages from the same default context from showing
            // the reset title.
            feedbackContext.TitleMultiLanguageString = originalTitle;

            return confirmationRes;
        }
    }
}
