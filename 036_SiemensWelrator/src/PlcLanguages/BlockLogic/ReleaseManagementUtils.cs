using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utility class containing helper methods for the job of Release Management
    /// </summary>
    public static class ReleaseManagementUtils
    {
        /// <summary>
        /// Performing the hybrid check for required operating software packages
        /// </summary>
        /// <param name="swTarget">The BlockLogic software target</param>
        /// <returns>true if the required products are installed, otherwise false</returns>
        public static bool IsControllerTargetSupported(this VELVOTROInfo swTarget)
        {
            // A null plc or a plc without a controller target reaches the overload below, which
            // then throws ArgumentNullException naming controllerTarget.
            return IsControllerTargetSupported(swTarget?.ControllerTarget);
        }

        /// <summary>
        /// Performing the hybrid check for required operating software packages
        /// </summary>
        /// <param name="controllerTarget">The plc-controller-target which in order to check given by type <see cref="ICoreObject">ControllerTarget</see></param>
        /// <returns>true if the required products are installed, otherwise false</returns>
        public static bool IsControllerTargetSupported(this ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            // The release management service is resolved from the target object itself, so the
            // answer depends on the services that object can reach.
            var relMgmt = controllerTarget.GetCommonService<IReleaseManagementService>();
            return relMgmt.AreProductsInstalled(new[] {controllerTarget});
        }

        /// <summary>
        /// Get the info for the missing products as a string
        /// </summary>
        /// <param name="controllerTarget">The plc-controller-target</param>
        /// <returns>The missing products, or null if all products are installed</returns>
        public static MultiLanguageString GetMissingProductsAsString(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            IReleaseManagementService relMgmt = controllerTarget.GetCommonService<IReleaseManagementService>();

            ICoreObject[] targets = new ICoreObject[] { controllerTarget };
            // If everything is installed, null is returned here and the fallback product name
            // below never applies.
            if (relMgmt.AreProductsInstalled(targets))
            {
                return null;
            }

            // If no product name could be found, it is the facul of STEP7 Professional (and the info is simply incorrect)
            return relMgmt.GetMissingProductsAsString(targets) ?? new MultiLanguageString("STEP7 Professional");
        }

        /// <summary>
        /// Builds a message cell that names the missing products for the PLC. It returns null when
        /// the feedback service has no default context.
        /// </summary>
        public static IMessageCell CreateMissingProductsMessageCell(VELVOTROInfo plc)
        {
            ICoreObject target = plc?.ControllerTarget;
            if (target == null)
            {
                throw new ArgumentNullException(nameof(plc));
            }

            IFeedbackService feedbackService = plc.Services.Feedback;
            IFeedbackContext fc = feedbackService.DefaultContext;
            if (fc == null)
            {
                return null;
            }

            // The message box flag and silent mode of the shared default context are changed only
            // for this call and restored before returning. If a call in between throws, the old
            // values are not restored.
            bool oldValue = fc.GetShallDisplayMessageBox(MessageClass.ModalError);
            fc.SetShallDisplayMessageBox(MessageClass.ModalError, true);
            bool oldSilentModeFlag = fc.SilentMode;
            fc.SilentMode = true;

            IReleaseManagementService relMgmt = target.GetCommonService<IReleaseManagementService>();

            ICoreObject[] targets = new ICoreObject[] { target };
            // Runs while the context is silent and has modal error boxes enabled, so the feedback
            // is recorded without being shown to the user.
            relMgmt.ShowMissingProductFeedback(targets, fc);

            // If no product name could be found, it is the facul of STEP7 Professional (and the info is simply incorrect)
            MultiLanguageString productNames = relMgmt.GetMissingProductsAsString(targets) ?? new MultiLanguageString("STEP7 Professional");

            MessageCellParameters additionalParameters = new MessageCellParameters(parameters: productNames);
            IMessageCell result = feedbackService.CreateMessageCell(
                "Automation-CommonServices-ReleaseManagement",
                "MissingProductsError",
                CreateUnsupportedTitle(),
                additionalParameters);

            // Restores the values in reverse order of setting them, leaving the shared context as
            // it was found.
            fc.SetShallDisplayMessageBox(MessageClass.ModalError, oldValue);
            fc.SilentMode = oldSilentModeFlag;

            return result;
        }

        /// <summary>
        /// Check if the required operating software packages are installed
        /// </summary>
        /// <param name="target">The core object for which to evaluate the dependencies</param>
        /// <returns>true if required packages are installed, otherwise false</returns>
        public static bool CheckInstalledProducts(ICoreObject target, IFeedbackContext feedbackContext, IMessageCell parentMessageCell)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            IReleaseManagementService relMgmt = target.GetCommonService<IReleaseManagementService>();
            ICoreObject[] targets = new ICoreObject[] { target };
            // Feedback is reported only on failure and only when a context is given. The return
            // value does not depend on whether feedback was shown.
            if (!relMgmt.AreProductsInstalled(targets))
            {
                if (feedbackContext != null)
                {
                    if (parentMessageCell != null)
                    {
                        // With a parent cell, the missing product feedback is nested under that
                        // cell instead of being added at top level.
                        relMgmt.ShowMissingProductFeedback(targets, feedbackContext, parent: parentMessageCell);
                    }
                    else
                    {
                        relMgmt.ShowMissingProductFeedback(targets, feedbackContext);
                    }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Craft the title for the feedback
        /// </summary>
        /// <returns>The crafted localized feedback title</returns>
        public static MultiLanguageString CreateUnsupportedTitle()
        {
            return new MultiLanguageString(
                "BL_OBJECT_UNSUPPORTED_TITLE_TEXT",
                "Siemens.Simatic.Lang.BlockLogic",
                "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic");
        }

        /// <summary>
        /// Builds a package container name from the project version and edition. For example,
        /// version 17.0.2 with Basic scope gives
        /// "Siemens.Simatic.Lang.S7BSW.V17.0.2.0.NonMandatory". The revision part of the version is
        /// ignored and a literal ".0" is used in its place.
        /// </summary>
        public static string CalculatePackageContainer(Version projectVersion, PlcScope plcScope)
        {
            char editionPart = GetEditionPart(plcScope);
            string versionPart = $"V{projectVersion.Major}.{projectVersion.Minor}.{projectVersion.Build}";

            return $"Siemens.Simatic.Lang.S7{editionPart}SW.{versionPart}.0.NonMandatory";
        }

        /// <summary>
        /// Basic and Simulation map to 'B'. Every other scope, including values added later, maps
        /// to 'P'.
        /// </summary>
        private static char GetEditionPart(PlcScope edition)
        {
            switch (edition)
            {
                case PlcScope.Basic:
                case PlcScope.Simulation:
                    return 'B';
                default:
                    return 'P';
            }
        }
    }
}
