/*
 * Keeps two device options from being on together: recording technology-object events and saving
 * persistent traces to the memory card. Each CanEnable method first requires a non-null container
 * and device support for the requested option; if the other option is already on, it tries to
 * switch that one off and returns whether it succeeded. The user is asked through a feedback
 * dialog only when the device supports the option being switched off; otherwise that option is
 * cleared silently. TriggerModeChanged clears card saving, without a dialog, for trigger modes
 * that never trigger.
 */
using System;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common._Helper.Dlc;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.Basics;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal class IncompatibleFeatureHelper : IIncompatibleFeatureHelper
    {
        public static IIncompatibleFeatureHelper Instance
        {
            // The first read creates the instance and stores it; every later read returns the
            // stored one.
            get { return s_Instance ?? (s_Instance = new IncompatibleFeatureHelper()); }
        }

        /// <summary>
        /// These four values are resource ids, resolved against s_ResourceType when the dialog text
        /// is built; the Name ids are used as feature labels and the Description ids explain what
        /// is lost when a feature is switched off.
        /// </summary>
        private const string s_ToEventsName= "FeatureToEvents";
        private const string s_Trace2CardName = "FeatureTrace2Card";
        private const string s_ToEventsDescription = "FeatureDescriptionToEvents";
        private const string s_Trace2CardDescription = "FeatureDescriptionTrace2Card";

        private static readonly string s_MessageId = CommonIds.FeedbackService_SimultaneouslyIncompatibleFeatures;
        private static readonly Type s_ResourceType = typeof(Resources);

        private static IIncompatibleFeatureHelper s_Instance;
        private readonly IDeviceFeedbackHelper m_DeviceFeedbackHelper;

        private IncompatibleFeatureHelper()
        {
            m_DeviceFeedbackHelper = DeviceFeedbackHelper.Instance;
        }

        /// <summary>
        /// Example: the device supports both options and card saving is on, so the dialog is shown;
        /// OK clears card saving and returns true, any other answer returns false and leaves it on.
        /// If the device does not support persistent traces but the flag is set, the flag is
        /// cleared silently and the result is true.
        /// </summary>
        public bool CanEnableToEvents(IConfigurationContainer configurationContainer)
        {
            if (configurationContainer == null || !configurationContainer.DeviceInformation.SupportsToEventRecording)
            {
                return false;
            }

            return !configurationContainer.DeviceConfigurationPersistentTraces.EnableSaveToCard
                || TryDisableTrace2Card(configurationContainer, configurationContainer.DeviceInformation.SupportsPersistentTraces);
        }

        /// <summary>
        /// Mirror of CanEnableToEvents: event recording is the option that gets switched off, and
        /// the dialog appears only when the device supports event recording.
        /// </summary>
        public bool CanEnableTrace2Card(IConfigurationContainer configurationContainer)
        {
            if (configurationContainer == null || !configurationContainer.DeviceInformation.SupportsPersistentTraces)
            {
                return false;
            }

            return !configurationContainer.DeviceConfigurationEvents.IncludeTechnologyObjectEvents
                || TryDisableToEvents(configurationContainer, configurationContainer.DeviceInformation.SupportsToEventRecording);
        }

        /// <summary>
        /// A null container does nothing. Only Never and NoTrigger clear card saving, always
        /// without a dialog, and the result of the attempt is ignored.
        /// </summary>
        public void TriggerModeChanged(IConfigurationContainer configurationContainer, TriggerMode triggerMode)
        {
            var enablePersistentRecording = false;
            if (configurationContainer != null)
            {
                enablePersistentRecording = configurationContainer.DeviceConfigurationPersistentTraces.EnableSaveToCard;
            }
            if (enablePersistentRecording)
            {
                if (triggerMode == TriggerMode.Never || triggerMode == TriggerMode.NoTrigger)
                {
                    TryDisableTrace2Card(configurationContainer, false);
                }
            }
        }

        /// <summary>
        /// With withDialog false the option is cleared unconditionally and true is returned. The
        /// working context is still looked up from the container's services, so Services must
        /// resolve an IWorkingContextProvider even when no dialog is shown.
        /// </summary>
        private bool TryDisableTrace2Card(IConfigurationContainer configurationContainer, bool withDialog = true)
        {
            bool returnDeactivateTraceToCard = false;

            var workingContext = BusinessLogicHelper.GetService<IWorkingContextProvider>(configurationContainer.Services).WorkingContext;
            // Event recording is the feature being enabled here and card saving the one being
            // turned off, which sets the order of the resource ids.
            if (!withDialog || ShowDialog(workingContext, s_ToEventsName, s_Trace2CardName, s_Trace2CardDescription) == ConfirmationResult.OK)
            {
                configurationContainer.DeviceConfigurationPersistentTraces.EnableSaveToCard = false;
                returnDeactivateTraceToCard = true;
            }
            return returnDeactivateTraceToCard;
        }

        /// <summary>
        /// Same flow as TryDisableTrace2Card with the roles swapped: card saving is being enabled
        /// and technology-object event recording is cleared on OK or when no dialog is wanted.
        /// </summary>
        private bool TryDisableToEvents(IConfigurationContainer configurationContainer, bool withDialog = true)
        {
            bool returnDeactivateToEvents = false;

            var workingContext = BusinessLogicHelper.GetService<IWorkingContextProvider>(configurationContainer.Services).WorkingContext;
            if (!withDialog || ShowDialog(workingContext, s_Trace2CardName, s_ToEventsName, s_ToEventsDescription) == ConfirmationResult.OK)
            {
                configurationContainer.DeviceConfigurationEvents.IncludeTechnologyObjectEvents = false;
                returnDeactivateToEvents = true;
            }

            return returnDeactivateToEvents;
        }

        /// <summary>
        /// Loads the feedback service for the given working context and logs a dialog message with
        /// the shared message id. The enabled feature's label is passed as the main text, followed
        /// by an argument array of the disabled feature's description, the disabled feature's label
        /// and the enabled feature's label. The user's confirmation is returned to the caller,
        /// which acts only on OK.
        /// </summary>
        private ConfirmationResult ShowDialog(IWorkingContext workingContext, string featureToEnableResourceId, string featureToDisableResourceId, string featureToDisableDescriptionResourceId)
        {
            ConfirmationResult returnValue;
            // The loader is disposed as soon as the dialog returns, so the result is kept in a
            // local declared outside the using block.
            using (var dlcLoader = new DlcLoader(workingContext))
            {
                var feedbackService = dlcLoader.LoadDlc<Automation.CommonServices.IFeedbackService>("Siemens.Automation.CommonServices.FeedbackService", true);
                returnValue = m_DeviceFeedbackHelper.LogDialogBoxMessage(feedbackService, s_MessageId,
                    new MultiLanguageString(featureToEnableResourceId, s_ResourceType),
                    new MultiLanguageString[] {
                        new MultiLanguageString(featureToDisableDescriptionResourceId, s_ResourceType),
                        new MultiLanguageString(featureToDisableResourceId, s_ResourceType),
                        new MultiLanguageString(featureToEnableResourceId, s_ResourceType)
                });

            }
            return returnValue;
        }
    }
}
