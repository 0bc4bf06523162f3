/*
 * Provides add-on components that, when a registered action fires, check the engineering system
 * state and may show a warning message box through the feedback service. Each component's InitAcf
 * stores the manager and its config object, then registers named handlers on the config object's
 * base actions. PrepareRemove unregisters the same names through the manager's base actions. All
 * handlers share one helper that swaps the feedback context's title for a caption, logs the
 * warning as a message box and then restores the previous title. InitAcf has to run before any
 * handler, since the handlers read the stored config object.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ConsistencyCheck
{
    /// <summary>
    /// Stateless helper shared by every handler below; a new instance is created for each message.
    /// </summary>
    class GenericInformationDialog
    {
        public GenericInformationDialog()
        {
        }
        /// <summary>
        /// Returns without logging when data or feedbackContext is null; data is used only as that
        /// guard. The caption is a resource key looked up in DialogResource, and the service and
        /// message ids select the logged warning.
        /// </summary>
        public void DisplayDialogMessageBox(IMethodData data, IFeedbackContext feedbackContext, string c_MsgModeCaption, string c_FeedbackServiceId, string c_WarningMessageId)
        {
            if (data == null)
                return;

            // Titel gemäß Meldung
            if (feedbackContext != null)
            {
                // The default context is shared, so its previous title is saved and put back after
                // logging; without the restore, later messages from that context would carry this
                // caption.
                MultiLanguageString oldTitle = feedbackContext.TitleMultiLanguageString;
                feedbackContext.TitleMultiLanguageString = new MultiLanguageString(c_MsgModeCaption, typeof(DialogResource));
                feedbackContext.Log(c_FeedbackServiceId, c_WarningMessageId, DisplayStrategy.ShowMessageBox, new MessageCellParameters(null, "", false, null));
                feedbackContext.TitleMultiLanguageString = oldTitle;
            }
        }
    }

    [Acf("AcfEnableNtp", 12, 0, 0, 0)]
    public class AcfEnableNtp : AcfBase
    {
        #region "Data"
        /// <summary>
        /// Stays null until InitAcf runs with a non-null manager.
        /// </summary>
        private IConfigBase m_ConfigObject;

        // Caption of message box according to specific message
        private const string c_MsgNTPModeCaption = "MsgNTPModeCaption";

        private const string c_MethodName = "EnableNtp";
        private const string c_FeedbackServiceId = "AcfConsistencyCheckS71500Feedback";
        private const string c_WarningMessageId = "WARNING_ENABLE_NTP";
        /// <summary>
        /// Kept so PrepareRemove can reach the manager's base actions when the component is
        /// removed.
        /// </summary>
        private IAcfManager m_AcfManager;
        #endregion

        #region Properties

        public IConfigBase ConfigObject
        {
            get { return m_ConfigObject; }
        }

        #endregion

        #region Constructor
        protected AcfEnableNtp(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion

        /// <summary>
        /// A null manager leaves the component uninitialized and registers nothing; otherwise base
        /// initialization runs before the fields are stored.
        /// </summary>
        public override void InitAcf(IAcfManager acfManager)
        {
            if (acfManager != null)
            {
                base.InitAcf(acfManager);
                m_AcfManager = acfManager;
                m_ConfigObject = acfManager.ConfigObject;

                var actions = m_ConfigObject?.BaseActions;
                if (actions != null)
                {
                    // The registration key must match the one unregistered in PrepareRemove, or
                    // the handler stays attached after removal.
                    actions.RegisterMethod(c_MethodName, EnableNtp);
                }
            }
        }

        public void EnableNtp(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            // Continues only when the UnlockController bits are not all set and the state is not
            // exactly StandaloneEngineeringSystem; a state carrying UnlockController, for example,
            // ends the handler with no message.
            if (((data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.UnlockController) != EngineeringSystemStates.UnlockController)
                && (data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState != EngineeringSystemStates.StandaloneEngineeringSystem))
            {
                // If the subtype is empty, this initial 2000 is kept; it matches none of the
                // values tested below, so no warning is shown.
                uint timeSyncRoleValue = 2000u;

                // Attributes are read through the stored config object rather than
                // data.ConfigObject.
                string subType = ConfigObject.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty);
                if (!string.IsNullOrEmpty(subType))
                {
                    // S7-1200 haben Paramater "EnableNTPSynch"
                    if (subType.Equals("S71200.CPU.IeInterface"))
                    {
                        // For this one subtype the value comes from EnableNTPSynch instead of
                        // TimeSyncRole, with the same 2000 default.
                        timeSyncRoleValue = ConfigObject.AttributeAccess.GetAnyAttribute<uint>("EnableNTPSynch", new AttributeAccessCode(), 2000u);
                    }
                    else
                    {
                        timeSyncRoleValue = ConfigObject.AttributeAccess.GetAnyAttribute<uint>("TimeSyncRole", new AttributeAccessCode(), 2000u);
                    }
                }
                // Values 2, 3 and 4 always trigger the warning, while 1 triggers it on every
                // subtype except the excluded one. For example, 1 on an "S71200.CPU.IeInterface"
                // subtype shows the message, and 0 never does.
                if ((timeSyncRoleValue == 2u)
                    || (timeSyncRoleValue == 3u)
                    || (timeSyncRoleValue == 4u)
                    || (timeSyncRoleValue == 1u
                        && !subType.Equals("S7400.CPU.Interface")))   // nicht für S7-400
                {
                    // The null-conditional guards only a missing config object; the facade and the
                    // feedback service are expected to be present.
                    IFeedbackContext feedbackContext = m_ConfigObject?.HwcnBasicsFacade.FeedbackService.DefaultContext;
                    if (feedbackContext != null)
                    {
                        GenericInformationDialog displayMessageBox = new GenericInformationDialog();
                        displayMessageBox.DisplayDialogMessageBox(data, feedbackContext, c_MsgNTPModeCaption, c_FeedbackServiceId, c_WarningMessageId);
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters through the manager's base actions; if InitAcf never ran with a manager,
        /// nothing happens.
        /// </summary>
        public override void PrepareRemove()
        {
            IBaseActions actions = null;

            actions = m_AcfManager?.BaseActions;

            if (actions != null)
            {
                actions.UnregisterMethod(c_MethodName);
            }
        }
    }

    /// <summary>
    /// Registers two independent handlers, one for IP forwarding and one for IP accessibility, each
    /// showing its own caption and warning.
    /// </summary>
    [Acf("AcfEnableIPFeatures", 16, 0, 0, 0)]
    public class AcfEnableIPFeatures : AcfBase
    {
        #region "Data"
        private IConfigBase m_ConfigObject;

        // Caption of message box according to specific message
        private const string c_MsgIPForwardingModeCaption = "MsgIPForwardingCaption";
        private const string c_MsgIPAccessibilityModeCaption = "MsgIPAccessibilityCaption";
        private const string c_EnableIPForwarding = "EnableIPForwarding";
        private const string c_EnableIPAccessibility = "EnableIPAccessibility";

        private const string c_FeedbackServiceId = "AcfConsistencyCheckS71500Feedback";
        private const string c_WarningIPForwarding = "WARNING_ENABLE_IP_FORWARDING";
        private const string c_WarningIPAccessibility = "WARNING_ENABLE_IP_ACCESSIBILITY";
        private IAcfManager m_AcfManager;
        #endregion

        #region Properties

        public IConfigBase ConfigObject
        {
            get { return m_ConfigObject; }
        }

        #endregion

        #region Constructor
        protected AcfEnableIPFeatures(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion

        public override void InitAcf(IAcfManager acfManager)
        {
            if (acfManager != null)
            {
                base.InitAcf(acfManager);
                m_AcfManager = acfManager;
                m_ConfigObject = acfManager.ConfigObject;

                var actions = m_ConfigObject?.BaseActions;
                if (actions != null)
                {
                    // Both names must match the ones unregistered in PrepareRemove.
                    actions.RegisterMethod(c_EnableIPForwarding, EnableIPForwarding);
                    actions.RegisterMethod(c_EnableIPAccessibility, EnableIPAccessibility);
                }
            }
        }

        /// <summary>
        /// Uses the same engineering state gate as the time handler but reads no attribute, so once
        /// the gate passes the forwarding warning is shown whenever a feedback context exists.
        /// </summary>
        public void EnableIPForwarding(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            if (((data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.UnlockController) != EngineeringSystemStates.UnlockController)
                && (data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState != EngineeringSystemStates.StandaloneEngineeringSystem))
            {
                IFeedbackContext feedbackContext = m_ConfigObject?.HwcnBasicsFacade.FeedbackService.DefaultContext;
                if (feedbackContext != null)
                {
                    GenericInformationDialog displayMessageBox = new GenericInformationDialog();
                    displayMessageBox.DisplayDialogMessageBox(data, feedbackContext, c_MsgIPForwardingModeCaption, c_FeedbackServiceId, c_WarningIPForwarding);
                }
            }
        }

        /// <summary>
        /// Mirrors the forwarding handler and differs only in the caption and warning id passed to
        /// the dialog helper.
        /// </summary>
        public void EnableIPAccessibility(IMethodData data)
        {
            if (data == null)
            {
                return;
            }

            if (((data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.UnlockController) != EngineeringSystemStates.UnlockController)
                && (data.ConfigObject.HwcnBasicsFacade.EngineeringSystemState != EngineeringSystemStates.StandaloneEngineeringSystem))
            {
                IFeedbackContext feedbackContext = m_ConfigObject?.HwcnBasicsFacade.FeedbackService.DefaultContext;
                if (feedbackContext != null)
                {
                    GenericInformationDialog displayMessageBox = new GenericInformationDialog();
                    displayMessageBox.DisplayDialogMessageBox(data, feedbackContext, c_MsgIPAccessibilityModeCaption, c_FeedbackServiceId, c_WarningIPAccessibility);
                }
            }
        }

        /// <summary>
        /// Both names are unregistered together, since InitAcf registers them as a pair.
        /// </summary>
        public override void PrepareRemove()
        {
            IBaseActions actions = null;

            actions = m_AcfManager?.BaseActions;

            if (actions != null)
            {
                actions.UnregisterMethod(c_EnableIPForwarding);
                actions.UnregisterMethod(c_EnableIPAccessibility);
            }
        }
    }
}
