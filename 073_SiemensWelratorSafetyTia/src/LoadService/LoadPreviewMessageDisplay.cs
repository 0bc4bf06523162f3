/*
 * Adds blocking entries to the load preview headline held by an ILoadServiceData and marks them as
 * not loadable. Every public method goes through GetOrCreateCategoryLine, which returns the line
 * already stored under a message id or adds a new one, so repeated calls for the same id change
 * one line instead of adding another. Most methods set ReadyForLoad to CriticalWarningNoLoad,
 * while DisplayMessage takes the status from the caller. Three methods also attach a detail
 * message for the online target to the line returned by DisplayNoStationUploadAllowed, and the
 * constructor flag only changes which headline id that method uses.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class LoadPreviewMessageDisplay
    {
        /// <summary>
        /// Each id is both the key of its category line in the headline and the stem of its text
        /// id, which GetOrCreateCategoryLine forms by appending "Message".
        /// </summary>
        internal const string NoBlocksUploadAllowedMessage = "NoBlocksUploadAllowed";
        internal const string NoClassicBlockUploadAllowedMessage = "NoClassicBlockUpload";
        internal const string NoStationUploadAllowedMessage = "NoStationUploadAllowed";
        internal const string NoSafetySoftwareUnitUploadAllowedMessage = "NoSafetySoftwareUnitUploadAllowed";
        internal const string NoSafetySoftwareUnitUploadAllowedDescriptionMessage = "NoSafetySoftwareUnitUploadAllowedDescription";
        internal const string NoBlocksUploadAllowedDueToMissingFPasswordLegitimationMessage = "NoBlocksUploadAllowedDueToMissingFPasswordLegitimation";
        internal const string NoBlocksUploadAllowedDueToMissingUserRightsMessage = "NoBlocksUploadAllowedDueToMissingUserRights";
        internal const string NoStationUploadAllowedDueToMissingUserRightsMessage = "NoStationUploadAllowedDueToMissingUserRights";
        internal const string NoSingleBlockUploadAllowedDueToDeactivatedFCapabilityMessage = "NoSingleBlockUploadAllowedDueToDeactivatedFCapability";

        /// <summary>
        /// Set once at construction and false for the parameterless constructor; when true,
        /// DisplayNoStationUploadAllowed and every method built on it show the safety software unit
        /// headline instead of the station headline.
        /// </summary>
        private bool IsSafetySwUnitContext { get; }
        
        internal LoadPreviewMessageDisplay() : this(false)
        {}

        internal LoadPreviewMessageDisplay(bool isSafetySwUnitContext)
        {
            IsSafetySwUnitContext = isSafetySwUnitContext;
        }

        /// <summary>
        /// Creates a new category line searching existing ones with same ID as fallback,
        /// otherwise the one which is already created.
        /// Additionally sets load status to <see cref="LoadMessageStatus.CriticalWarningNoLoad" /> but does not throw exception.
        /// </summary>
        public ILoadMessageCategoryLine DisplayNoStationUploadAllowed(ILoadServiceData loadServiceData)
        {   
            // With the flag false the line is keyed "NoStationUploadAllowed", and with it true it
            // is keyed "NoSafetySoftwareUnitUploadAllowed".
            string textToDisplay = IsSafetySwUnitContext
                ? NoSafetySoftwareUnitUploadAllowedMessage
                : NoStationUploadAllowedMessage;
            ILoadMessageCategoryLine category = GetOrCreateCategoryLine(textToDisplay, loadServiceData);
            // The status is set on every call, also on a line that already existed, so it
            // overrides any status an earlier caller gave the same line, for example through
            // DisplayMessage.
            category.ReadyForLoad = LoadMessageStatus.CriticalWarningNoLoad;
            return category;
        }

        public void DisplayNoSafetyUnitUploadAllowed(ILoadServiceData loadServiceData)
        {
            // The detail message goes under whichever headline the constructor flag selected, so
            // with the flag false the safety unit description appears below the station headline.
            DisplayNoStationUploadAllowed(loadServiceData).AddMessage(loadServiceData.LoadConnection.OnlineTarget,
                FailsafeLoadService.MessageNamespace,
                NoSafetySoftwareUnitUploadAllowedDescriptionMessage);
        }

        public void DisplayNoStationUploadAllowedBecauseConsistentUploadIsDisabled(ILoadServiceData loadServiceData)
        {
            // The message id is a literal that equals the method name, so renaming the method
            // leaves it unchanged; its text is resolved under
            // FailsafeLoadService.MessageNamespace.
            DisplayNoStationUploadAllowed(loadServiceData).AddMessage(loadServiceData.LoadConnection.OnlineTarget, FailsafeLoadService.MessageNamespace, "DisplayNoStationUploadAllowedBecauseConsistentUploadIsDisabled");
        }


        public void DisplayNoStationUploadAllowedBecauseHardwareDiffer(ILoadServiceData loadServiceData)
        {
            DisplayNoStationUploadAllowed(loadServiceData).AddMessage(loadServiceData.LoadConnection.OnlineTarget, FailsafeLoadService.MessageNamespace, "DisplayNoStationUploadAllowedBecauseHardwareDiffer");
        }

        /// <summary>
        /// Similar to: <see cref="DisplayNoStationUploadAllowed"/>
        /// </summary>
        public void NoStationUploadAllowedDueToMissingUserRights(ILoadServiceData loadServiceData)
        {
            // Uses its own headline id whatever the constructor flag is, so this line stands apart
            // from the station or safety software unit line.
            ILoadMessageCategoryLine loadMessageCategoryLine = GetOrCreateCategoryLine(NoStationUploadAllowedDueToMissingUserRightsMessage, loadServiceData);
            loadMessageCategoryLine.ReadyForLoad = LoadMessageStatus.CriticalWarningNoLoad;
        }

        /// <summary>
        /// Displays a <see cref="LoadMessageStatus.CriticalWarningNoLoad" /> category <see cref="ILoadMessageCategoryLine" /> (if it is not yet existing).
        /// </summary>
        public void DisplayNoClassicBlocksUploadAllowed(ILoadServiceData loadServiceData)
        {
            ILoadMessageCategoryLine loadMessageCategoryLine = GetOrCreateCategoryLine(NoClassicBlockUploadAllowedMessage, loadServiceData);
            loadMessageCategoryLine.ReadyForLoad = LoadMessageStatus.CriticalWarningNoLoad;
        }

        /// <summary>
        /// Similar to: <see cref="NoStationUploadAllowedDueToMissingUserRights"/> and <see cref="NoClassicBlockUploadAllowedMessage"/>
        /// </summary>
        public void DisplayNoSingleBlockUploadAllowedDueToMissingFPasswordLegitimationError(ILoadServiceData loadServiceData)
        {
            ILoadMessageCategoryLine loadMessageCategoryLine = GetOrCreateCategoryLine(NoBlocksUploadAllowedDueToMissingFPasswordLegitimationMessage, loadServiceData);
            loadMessageCategoryLine.ReadyForLoad = LoadMessageStatus.CriticalWarningNoLoad;
        }

        /// <summary>
        /// Similar to: <see cref="NoStationUploadAllowedDueToMissingUserRights"/> and <see cref="NoClassicBlockUploadAllowedMessage"/>
        /// </summary>
        public void DisplayNoSingleBlockUploadAllowedDueToMissingUserRightsError(ILoadServiceData loadServiceData)
        {
            ILoadMessageCategoryLine loadMessageCategoryLine = GetOrCreateCategoryLine(NoBlocksUploadAllowedDueToMissingUserRightsMessage, loadServiceData);
            loadMessageCategoryLine.ReadyForLoad = LoadMessageStatus.CriticalWarningNoLoad;
        }

        /// <summary>
        /// This is the only method whose status comes from the caller; if a line with this id
        /// already exists, only its status changes.
        /// </summary>
        public void DisplayMessage(string message, LoadMessageStatus loadMessageStatus, ILoadServiceData loadServiceData)
        {
            ILoadMessageCategoryLine loadMessageCategoryLine = GetOrCreateCategoryLine(message, loadServiceData);
            loadMessageCategoryLine.ReadyForLoad = loadMessageStatus;
        }

        private ILoadMessageCategoryLine GetOrCreateCategoryLine(string headlineMessage, ILoadServiceData loadServiceData)
        {
            // The indexer gives null for an unknown id, and ?? then falls through to
            // AddCategoryLine; for example the id "NoClassicBlockUpload" gets the text id
            // "NoClassicBlockUploadMessage".
            return loadServiceData.LoadMessageHeadline[headlineMessage] ??
                   loadServiceData.LoadMessageHeadline.AddCategoryLine(headlineMessage,
                       FailsafeLoadService.MessageNamespace, headlineMessage + "Message");
        }
    }
}
