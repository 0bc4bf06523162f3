/*
 * Holds fixed identifier strings for services and a clipboard resolver, plus a table of feedback
 * message keys for a feedback service. Each key is paired with a numeric feedback number in a
 * field with the same name and the suffix _FeedbackNumber. All shown feedback numbers are
 * distinct, and they are grouped in ranges: install errors in the 10s, activation errors in the
 * 20s, and runtime, folder, feature and event-upload errors from 100 upward. The members are
 * static readonly rather than const, so their values are fixed once the type is initialized and
 * cannot be reassigned afterwards.
 */
namespace Siemens.TechTrace.Device.Plc.S71500 {
    internal static class CommonIds {
        /// <summary>
        /// Id of the TmpIdentManagerFactory.
        /// </summary>
        public static readonly string TmpIdentManagerFactory = "PlcLanguages.IdentManager.TmpIdentManagerFactory";

        /// <summary>
        /// Id of the IdentDepository.
        /// </summary>
        public static readonly string IdentDepository = "PlcLanguages.IdentManager.IdentDepository";

        /// <summary>
        /// The id of the common hwcn meta service.
        /// </summary>
        public static readonly string HwcnMetaService = "Siemens.Simatic.HwConfiguration.Basics.Meta.HwcnMetaService";

        /// <summary>
        /// The id of the hwcn type property service.
        /// </summary>
        public static readonly string HwcnTypePropertyService = "Siemens.Simatic.HwConfiguration.Basics.Meta.TypePropertyService";

        /// <summary>
        /// The id of the technological service.
        /// </summary>
        public static readonly string TechnologicalService = "Siemens.Simatic.PlcLanguages.TechnologicalService.TechnologicalService";

        /// <summary>
        /// Identifier of the feedback service that the key and number pairs below belong to.
        /// </summary>
        public static readonly string FeedbackService = "Siemens.TechTrace.Device.Plc.S71500.FeedbackService";
        /// <summary>
        /// Service number used together with a feedback number to build a message number through
        /// FeedbackService_NumberFormat.
        /// </summary>
        public static readonly int FeedbackService_ServiceNumber = 1621;
        /// <summary>
        /// Composite format that zero-pads the service number to four digits and the feedback
        /// number to six. For example, formatting 1621 and 10 with it yields "1621:000010".
        /// </summary>
        public static readonly string FeedbackService_NumberFormat = "{0:0000}:{1:000000}";

        /// <summary>
        /// Install errors use feedback numbers 10 through 18, one per key, with no gaps. Any new
        /// install key needs its own unused number next to its string.
        /// </summary>
        public static readonly string FeedbackService_InstallErrorGeneral = "InstallErrorGeneral";
        public static readonly int FeedbackService_InstallErrorGeneral_FeedbackNumber = 10;
        public static readonly string FeedbackService_InstallErrorNotOnline = "InstallErrorNotOnline";
        public static readonly int FeedbackService_InstallErrorNotOnline_FeedbackNumber = 11;
        public static readonly string FeedbackService_InstallErrorJobTypeNotSupported = "InstallErrorJobTypeNotSupported";
        public static readonly int FeedbackService_InstallErrorJobTypeNotSupported_FeedbackNumber = 12;
        public static readonly string FeedbackService_InstallErrorConfigurationInvalid = "InstallErrorConfigurationInvalid";
        public static readonly int FeedbackService_InstallErrorConfigurationInvalid_FeedbackNumber = 13;
        public static readonly string FeedbackService_InstallErrorOnlineOfflineInconsistent = "InstallErrorOnlineOfflineInconsistent";
        public static readonly int FeedbackService_InstallErrorOnlineOfflineInconsistent_FeedbackNumber = 14;
        public static readonly string FeedbackService_InstallErrorTIS = "InstallErrorTIS";
        public static readonly int FeedbackService_InstallErrorTIS_FeedbackNumber = 15;
        public static readonly string FeedbackService_InstallReadErrorTIS = "InstallReadErrorTIS";
        public static readonly int FeedbackService_InstallReadErrorTIS_FeedbackNumber = 16;
        public static readonly string FeedbackService_InstallErrorOfflineInconsistent = "InstallErrorOfflineInconsistent";
        public static readonly int FeedbackService_InstallErrorOfflineInconsistent_FeedbackNumber = 17;
        public static readonly string FeedbackService_InstallErrorTOJobTIS = "InstallErrorTOJobTIS";
        public static readonly int FeedbackService_InstallErrorTOJobTIS_FeedbackNumber = 18;

        /// <summary>
        /// Activation errors use feedback numbers 20 through 22.
        /// </summary>
        public static readonly string FeedbackService_ActivationErrorGeneral = "ActivationErrorGeneral";
        public static readonly int FeedbackService_ActivationErrorGeneral_FeedbackNumber = 20;
        public static readonly string FeedbackService_ActivationErrorWrongState = "ActivationErrorWrongState";
        public static readonly int FeedbackService_ActivationErrorWrongState_FeedbackNumber = 21;
        public static readonly string FeedbackService_ActivationErrorOnlineInconsistent = "ActivationErrorOnlineInconsistent";
        public static readonly int FeedbackService_ActivationErrorOnlineInconsistent_FeedbackNumber = 22;

        /// <summary>
        /// General runtime errors and sample or trigger timing errors use feedback numbers 100
        /// through 103.
        /// </summary>
        public static readonly string FeedbackService_RuntimeErrorGeneral = "RuntimeErrorGeneral";
        public static readonly int FeedbackService_RuntimeErrorGeneral_FeedbackNumber = 100;
        public static readonly string FeedbackService_RuntimeErrorSampleIndex = "RuntimeErrorSampleIndex";
        public static readonly int FeedbackService_RuntimeErrorSampleIndex_FeedbackNumber = 101;
        public static readonly string FeedbackService_RuntimeErrorSampleTimestamp = "RuntimeErrorSampleTimestamp";
        public static readonly int FeedbackService_RuntimeErrorSampleTimestamp_FeedbackNumber = 102;
        public static readonly string FeedbackService_RuntimeErrorTriggerTimestamp = "RuntimeErrorTriggerTimestamp";
        public static readonly int FeedbackService_RuntimeErrorTriggerTimestamp_FeedbackNumber = 103;
        /// <summary>
        /// Measurement management errors use 201 and 202. Reading and deleting a single measurement
        /// use 221 and 222.
        /// </summary>
        public static readonly string FeedbackService_RuntimeErrorManageMeasurements = "RuntimeErrorManageMeasurements";
        public static readonly int FeedbackService_RuntimeErrorManageMeasurements_FeedbackNumber = 201;
        public static readonly string FeedbackService_RuntimeErrorGetMeasurements = "RuntimeErrorGetMeasurements";
        public static readonly int FeedbackService_RuntimeErrorGetMeasurements_FeedbackNumber = 202;
        public static readonly string FeedbackService_RuntimeErrorReadMeasurement = "RuntimeErrorReadMeasurement";
        public static readonly int FeedbackService_RuntimeErrorReadMeasurement_FeedbackNumber = 221;
        public static readonly string FeedbackService_RuntimeErrorDeleteMeasurement = "RuntimeErrorDeleteMeasurement";
        public static readonly int FeedbackService_RuntimeErrorDeleteMeasurement_FeedbackNumber = 222;
        /// <summary>
        /// Card-related runtime error, numbered 230, separate from the measurement range.
        /// </summary>
        public static readonly string FeedbackService_RuntimeErrorEmptyCard = "RuntimeErrorEmptyCard";
        public static readonly int FeedbackService_RuntimeErrorEmptyCard_FeedbackNumber = 230;
        /// <summary>
        /// Folder error numbered 300 and incompatible-feature error numbered 400, each alone in its
        /// own hundred.
        /// </summary>
        public static readonly string FeedbackService_LongTermTraceFolderError = "LongTermTraceFolderError";
        public static readonly int FeedbackService_LongTermTraceFolderError_FeedbackNumber = 300;
        public static readonly string FeedbackService_SimultaneouslyIncompatibleFeatures = "SimultaneouslyIncompatibleFeatures";
        public static readonly int FeedbackService_SimultaneouslyIncompatibleFeatures_FeedbackNumber = 400;

        /// <summary>
        /// Errors about uploading or storing events use 500 and 501.
        /// </summary>
        public static readonly string FeedbackService_ToEventsUploadError = "ToEventsUploadError";
        public static readonly int FeedbackService_ToEventsUploadError_FeedbackNumber = 500;
        public static readonly string FeedbackService_ToEventsFileError = "ToEventsFileError";
        public static readonly int FeedbackService_ToEventsFileError_FeedbackNumber = 501;

        /// <summary>
        /// Identifier of the resolver for signal lines on the clipboard. It is not tied to the
        /// feedback table above.
        /// </summary>
        public static readonly string SignalsLineClipboardResolver = "Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector.SignalsLineClipboardResolver";

    }
}
