// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IReleaseManagementService.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IReleaseManagementService
    {
        void UpdateProductVersions(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> coreObjects);

        /// <summary>The version of the product the open project is kept compatible with.</summary>
        System.Version ProjectCompatibilityVersion { get; }

        /// <summary>Whether the products the targets need are installed.</summary>
        bool AreProductsInstalled(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> targets);
        /// <summary>Tells the user, in the feedback context, which products the targets need that are missing.</summary>
        void ShowMissingProductFeedback(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> targets, Siemens.Automation.CommonServices.IFeedbackContext feedbackContext, Siemens.Automation.CommonServices.IMessageCell parent = null);

        /// <summary>The same, as a message of the class given.</summary>
        void ShowMissingProductFeedback(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> targets, Siemens.Automation.CommonServices.IFeedbackContext feedbackContext, Siemens.Automation.CommonServices.MessageClass messageClass);

        /// <summary>The names of the products the targets need and are not installed; null where none is missing.</summary>
        Siemens.Automation.Basics.MultiLanguageString GetMissingProductsAsString(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> targets);
    }
}
