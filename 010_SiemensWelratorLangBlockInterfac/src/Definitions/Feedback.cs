/*
 * Defines the message keys that the block interface code passes to the feedback service, plus two
 * shared location labels. Each key is a plain string. MonitoringExtensions, for example, hands
 * MsgMonitoring_StoppedBySignature and a declaration's name to Utilities.GetFeedbackString and
 * logs the resulting text as an error. Most keys equal their member names, but several do not, so
 * look up a text resource by the string value, not by the field name.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Welrator.Lang.BlockInterface.Definitions
{
    /// <summary>
    /// Each const value is copied into every calling site at compile time, so an edited value only
    /// takes effect in code compiled against it. Renaming a member while keeping its string leaves
    /// the key it resolves to unchanged.
    /// </summary>
    internal static class Feedback
    {
        public const string ServiceID = "FeedbackResource";

        /// <summary>
        /// The string itself is the key, so each value must match its resource entry exactly,
        /// including case. Blank lines only group related keys by topic.
        /// </summary>
        public const string MsgMissingOffsets = "MsgMissingOffsets";
        public const string MsgUdtMissingOffsets = "MsgUdtMissingOffsets";
        public const string MsgMustBeCompiled = "MsgMustBeCompiled";
        public const string MsgUdtMustBeCompiled = "MsgUdtMustBeCompiled";
        public const string MsgNvtMustBeCompiled = "MsgNvtMustBeCompiled";
        public const string MsgOffsetCreationFailure = "MsgOffsetCreationFailure";
        public const string MsgOffsetCreationFailureMig = "MsgOffsetCreationFailureMig";

		public const string MsgOffsetOverflow = "MsgOffsetOverflow";

		public const string MsgExtensionMemoryExhausted = "MsgExtensionMemoryExhausted";
		public const string MsgExtensionMemoryCannotUpdateMember = "MsgExtensionMemoryCannotUpdateMember";
		public const string MsgMultiInstanceWithClassicRealm = "MsgMultiInstanceWithClassicRealm";
		/// <summary>
		/// The field name is shortened, but its value is the long form
		/// "MsgExtensionMemoryConstUpdatedWhileLocked". The alias that follows copies this
		/// constant, so both names resolve to one key, and changing this value changes both.
		/// </summary>
		public const string MsgExtMemConstUpdatedWhileLocked = "MsgExtensionMemoryConstUpdatedWhileLocked";
		/// <summary>The same key under the name the external type manager gives it.</summary>
		public const string MsgExtensionMemoryConstUpdatedWhileLocked = MsgExtMemConstUpdatedWhileLocked;

		public const string MsgTypeUnknown = "MsgTypeUnknown";
        public const string MsgTypeEmpty = "MsgTypeEmpty";
        public const string MsgTypeNameLength = "MsgTypeNameLength";
        public const string MsgMaxStringLength = "MsgMaxStringLength";
        public const string MsgInvalidStringLength = "MsgInvalidStringLength";
        public const string MsgNoOfStructsExceedsLimit = "MsgNoOfStructsExceedsLimit";

        public const string MsgTypeDimensionInvalid = "MsgTypeDimensionInvalid";
        public const string MsgTypeDimensionUpperBoundLower = "MsgTypeDimensionUpperBoundLower";
        public const string MsgTypeDimensionUpperBoundTooHigh = "MsgTypeDimensionUpperBoundTooHigh";
        public const string MsgTypeDimensionLowerBoundTooLow = "MsgTypeDimensionLowerBoundTooLow";
        public const string MsgTypeTooManyArrayDimensions = "MsgTypeTooManyArrayDimensions";
        public const string MsgTypeDimensionInvalidConstant = "MsgTypeDimensionInvalidConstant";
        public const string MsgTypeDimensionConstNotFound = "MsgTypeDimensionConstNotFound";
        public const string MsgTypeDimensionConstInvalidType = "MsgTypeDimensionConstInvalidType";
        public const string MsgTypeNotSupportedAsMultiinstance = "MsgTypeNotSupportedAsMultiinstance";
        public const string MsgTypeNotSupportedAsParameterInstance = "MsgTypeNotSupportedAsParameterInstance";

		public const string MsgTypeIsAmbiguous = "MsgTypeIsAmbiguous";

        public const string MsgTypeDependencyOutOfDate = "MsgTypeDependencyOutOfDate";
		public const string MsgTypeDependencyNoLongerExists = "MsgTypeDependencyNoLongerExists";
		/// <summary>
		/// This member is named as a warning, and its value is the key above with "Warning"
		/// appended. The two therefore name distinct texts and cannot be swapped for each other.
		/// </summary>
		public const string WarningTypeDependencyNoLongerExists = "MsgTypeDependencyNoLongerExistsWarning";
        public const string MsgTypeDependencyNotSupportedOnTarget = "MsgTypeDependencyNotSupportedOnTarget";

        public const string MsgArrayOfStringOddLengthV11 = "MsgArrayOfStringOddLengthV11";
        public const string MsgTooManyArrayElements = "MsgTooManyArrayElements";

        public const string MsgSizeOfTypeTooLarge = "MsgSizeOfTypeTooLarge";
        public const string MsgTypeFilteredByInstructionProfile = "MsgTypeFilteredByInstructionProfile";
        public const string MsgTypeNotAllowed = "MsgTypeNotAllowed";
        public const string MsgLibTypeNoSupported = "MsgLibTypeNoSupported";
        public const string MsgTypeNotAllowedAsArray = "MsgTypeNotAllowedAsArray";

        public const string MsgTypeDynamicReference = "MsgTypeDynamicReference";

        public const string MsgTypeRecursion = "MsgTypeRecursion";

        public const string MsgTypeContainerEmpty = "MsgTypeContainerEmpty";

        public const string MsgInvalidLibElement = "MsgInvalidLibElement";

        public const string MsgMultiInstanceIsOptimized = "MsgMultiInstanceIsOptimized";
        public const string MsgNoLibBlock = "MsgNoLibBlock";

        public const string MsgNoParameters = "MsgNoParameters";

        public const string MsgMultiInstanceWithLibBlock = "MsgMultiInstanceWithLibBlock";

        public const string MsgTypeNumberConflict = "MsgTypeNumberConflict";

        public const string MsgTypeDynamicDimensionNotAllowed = "MsgTypeDynamicDimensionNotAllowed";
        public const string MsgTypeMixedDimensions = "MsgTypeMixedDimensions";

        public const string MsgTypeDynamicDimensionNotAllowedOnTarget = "MsgTypeDynamicDimensionNotAllowedOnTarget";

        public const string MsgTypeArrayOfMultiInstanceNotAllowed = "MsgTypeArrayOfMultiInstanceNotAllowed";
        public const string MsgTypeArrayOfMultiInstanceNotAllowedOnTarget = "MsgTypeArrayOfMultiInstanceNotAllowedOnTarget";

        public const string MsgTypeRefToMultiple = "MsgTypeRefToMultiple";
        public const string MsgTypeRefToTypeNotAllowed = "MsgTypeRefToTypeNotAllowed";
        public const string MsgTypeRefToTAllowedTypesInSection = "MsgTypeRefToTAllowedTypesInSection";
        public const string MsgTypeRefToNotSupported = "MsgTypeRefToNotSupported";

        public const string MsgTypeDepth = "MsgTypeDepth";

        public const string MsgMemberLimitsExceeded = "MsgMemberLimitsExceeded";

        public const string MsgUDTFBNotSupportedByPLC = "MsgUDTFBNotSupportedByPLC";

        public const string MsgCallstackLimitsExceeded = "MsgCallstackLimitsExceeded";

        public const string MsgMaxLocalPointerCountExceeded = "MsgMaxLocalPointerCountExceeded";

        public const string MsgLStackLimitsExceeded = "MsgLStackLimitsExceeded";

        public const string MsgLessOBMinimumSize = "MsgLessOBMinimumSize";

        public const string MsgAtConstructSizeTooLarge = "MsgAtConstructSizeTooLarge";
        public const string MsgAtInvalidParameterPassing = "MsgAtInvalidParameterPassing";

        public const string MsgInitialSyntax = "MsgInitialSyntax";
        public const string MsgInitialTypeMismatch = "MsgInitialTypeMismatch";
        public const string MsgStringLengthTooLarge = "MsgStringLengthTooLarge";
        public const string MsgInitialConstantNotFound = "MsgInitialConstantNotFound";
        public const string MsgInitialConstantTypeMismatch = "MsgInitialConstantTypeMismatch";
        public const string MsgInitialConstantNotSupportedByClient = "MsgInitialConstantNotSupportedByClient";

        public const string MsgNamedValueNotFound = "MsgNamedValueNotFound";
        public const string MsgValueIsNoNamedValue = "MsgValueIsNoNamedValue";

        public const string MsgNameSyntax = "MsgNameSyntax";

        public const string MsgCommentTooLong = "MsgCommentTooLong";

        /// <summary>
        /// The set-point names contain an underscore that their values drop. For example,
        /// MsgSetPoint_WriteOK maps to "MsgSetPointWriteOK", so search resources by the value.
        /// </summary>
        public const string MsgSetPoint_WriteOK = "MsgSetPointWriteOK";
        public const string MsgSetPoint_JobError = "MsgSetPointJobError";
        public const string MsgSetPoint_JobFull = "MsgSetPointJobFull";
        public const string MsgSetPoint_ValueErr = "MsgSetPointValueErr";
        public const string MsgSetPoint_JobAborted = "MsgSetPointJobAborted";
        public const string MsgSetPoint_NotPossible = "MsgSetpointNotPossible";

        /// <summary>
        /// These three names start with MsgUnit, but their values do not. MsgUnitMissingReference
        /// is "MsgMissingUnitReference", and the other two drop "Unit" entirely.
        /// </summary>
        public const string MsgUnitMissingReference = "MsgMissingUnitReference";
        public const string MsgUnitAccessInValid = "MsgAccessInValid";
        public const string MsgUnitAccessNotAllowed = "MsgAccessNotAllowed";

        public const string MsgSyntaxErrorinTextualInterface = "MsgSyntaxErrorinTextualInterface";

        /// <summary>
        /// Each label is built once from one literal text when the class is first initialized.
        /// Every reader then shares that same instance rather than building a new one per message.
        /// </summary>
        internal static readonly MultiLanguageString DefaultLocationText = new MultiLanguageString("Interface");
        internal static readonly MultiLanguageString ClassLocationText = new MultiLanguageString("Class Interface");

        /// <summary>
        /// Unlike the const keys above, these five are static fields. Callers read them at run time
        /// instead of having the value copied in, and they cannot appear where a compile-time
        /// constant is required, such as a case label. LogStructureModifiedOnPLCError formats this
        /// key with the declaration name, logs it as an error and flushes it.
        /// </summary>
        public static string MsgMonitoring_StoppedBySignature = "MsgMonitoringStoppedBySignature";
        public static string MsgMonitoring_CannotBeStarted = "MsgMonitoringCannotBeStarted";

        /// <summary>
        /// The value carries a "No" prefix that the name lacks: it is
        /// "MsgNoSnapshotBlockOverwrittenOnPLC".
        /// </summary>
        public static string MsgSnapshot_BlockOverwrittenOnPLC = "MsgNoSnapshotBlockOverwrittenOnPLC";
        public static string MsgSnapshotDeleted = "MsgSnapshotDeleted";
        public static string MsgNoSnapshotAvailable = "MsgNoSnapshotAvailable";
    }
}
