/*
 * Adds a check to core objects that reports whether the products needed by the object's target are
 * installed. It loads the release management service from the object's working context and asks
 * whether products are installed for that target. If they are not, it loads the feedback service
 * and has release management report the missing products as an error through the default feedback
 * context before returning false.
 */
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.Automation.CommonServices.Multiuser;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;

namespace Siemens.TechTrace.Device.Plc.S71500 {
    internal static class CoreObjectExtension {
        /// <summary>
        /// Returns false for null input or for a target whose products are missing, and true
        /// otherwise.
        /// </summary>
        public static bool IsProductCompatible(this ICoreObject coreObject) {
            // A null object fails early, without loading any service.
            if(coreObject == null) {
                return false;
            }

            // Both the installation check and the missing-product feedback use this resolved
            // target, not coreObject itself.
            ICoreObject deviceItemOrFolder = coreObject.GetTarget();

            IWorkingContext workingContext = CoreObjectHelper.Instance.GetWorkingContext(coreObject);
            IReleaseManagementService releaseManagementService = (IReleaseManagementService)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService", true);
            bool deviceCompatible = releaseManagementService.AreProductsInstalled(new ICoreObject[] { deviceItemOrFolder });

            if(!deviceCompatible) {
                IFeedbackService feedbackService = BusinessLogicHelper.LoadDlc<IFeedbackService>(workingContext.DlcManager, "Siemens.Automation.CommonServices.FeedbackService", true);
                // The using block disposes the default context once the feedback has been issued.
                using(IFeedbackContext feedbackContext = feedbackService.DefaultContext) {
                    feedbackContext.SetShallDisplayMessageBox(MessageClass.Error, true);
                    // The silent mode is saved and switched off so the error can be shown even on
                    // a silent context, then restored afterwards.
                    bool silentModeOrig = feedbackContext.SilentMode;
                    feedbackContext.SilentMode = false;
                    releaseManagementService.ShowMissingProductFeedback(new ICoreObject[] { deviceItemOrFolder }, feedbackContext, MessageClass.Error);

                    bool displayInfo = feedbackContext.GetShallDisplayMessageBox(MessageClass.Error);
                    feedbackContext.SetShallDisplayMessageBox(MessageClass.Error, displayInfo);

                    feedbackContext.SilentMode = silentModeOrig;
                }
                // The caller gets false only after the missing-product feedback has been issued.
                return false;
            }

            return true;
        }
    }
}
