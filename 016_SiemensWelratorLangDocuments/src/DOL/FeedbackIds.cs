/*
 * String keys that the document import and export code passes when it logs feedback.
 * UserDataTypeImportStrategy, for example, passes ImportErrorDuplicateVariableInDecl to
 * FeedbackLogger.LogError with the duplicated variable name as the argument. The C# name and the
 * string value often differ, so the value, not the field name, is what must stay stable.
 */
namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal static class FeedbackIds
    {
        /// <summary>
        /// Names a feedback category; unlike the entries below, it is not a message key.
        /// </summary>
        public const string FeedbackDocuments = "FeedbackDocuments";

        /// <summary>
        /// Most values append "Message" to the field name, but several below do not, so copy each
        /// value exactly rather than deriving it from its name.
        /// </summary>
        public const string ImportingUdtFromPath = "ImportingUdtFromPathMessage";
        /// <summary>
        /// The value is worded differently from the field name:
        /// "SettingBlockAttributesFailedMessage".
        /// </summary>
        public const string SetBlockAttributeError = "SettingBlockAttributesFailedMessage";
        public const string ImportUdtsSuccess = "ImportUdtsSuccessMessage";
        public const string ImportBlocksSuccess = "ImportBlocksSuccessMessage";
        public const string ObjectAlreadyExistsFailed = "ObjectAlreadyExistsFailedMessage";
        public const string CreationOfObjectFailedMessage = "CreationOfObjectFailedMessage";
        public const string SyntaxError = "SyntaxErrorMessage";
        public const string ImportUdtFailed = "ImportUdtFailedMessage";
        public const string ImportBlockFailed = "ImportBlockFailedMessage";
        public const string ImportUdtsFailed = "ImportUdtsFailedMessage";
        public const string ImportBlocksFailed = "ImportBlocksFailedMessage";
        /// <summary>
        /// This key is separate from DuplicatePragmaErrorMessage further down; the two must not be
        /// merged.
        /// </summary>
        public const string ImportErrorDuplicatePragma = "ImportErrorDuplicatePragmaMessage";
        public const string SemanticWarning = "SemanticWarningMessage";
        /// <summary>
        /// InstanceDBBlockNameEmptyError below is a separate key from this one.
        /// </summary>
        public const string EmptyBlockNameError = "EmptyBlockNameErrorMessage";
        public const string SyntaxErrorInGroup = "SyntaxErrorInGroupMessage";
        public const string GroupFileContentEmpty = "GroupFileContentEmptyMessage";
        public const string GroupInformationEmpty = "GroupInformationEmptyMessage";
        /// <summary>
        /// This key is separate from the Openness access-denied id used by ExportFileHandler.
        /// </summary>
        public const string FileAccessDenied = "FileAccessDeniedMessage";
        public const string IgnoreFailSafePragma = "IgnoreFailSafePragmaMessage";
        /// <summary>
        /// The spelling "Langauge" appears in both the name and the value and must stay as written
        /// to keep matching.
        /// </summary>
        public const string InValidFailSafeNetworkLangauge = "InValidFailSafeNetworkLangaugeMessage";
        //// call pragma validation
        public const string InvalidPragma = "InvalidPragmaMessage";
        public const string UnknownPragma = "UnknownPragmaMessage";
        public const string InvalidPragmaCombination = "InvalidPragmaCombinationMessage";
        /// <summary>
        /// MlcIdIncorrectFormatError below is a separate key from this one.
        /// </summary>
        public const string MlcIdNotFoundInResourceFile = "MlcIdNotFoundInResourceFileMessage";
        public const string ResourceFileNotFound = "ResourceFileNotFoundMessage";
        /// <summary>
        /// The value is longer than the field name: "CultureInfoNotFoundForTheProvidedLangMessage".
        /// </summary>
        public const string CultureInfoNotFound = "CultureInfoNotFoundForTheProvidedLangMessage";
        /// <summary>
        /// The value spells out its meaning:
        /// "InConsistencyBetweenResourceFileAndSourceFileMessage".
        /// </summary>
        public const string InConsistentFiles = "InConsistencyBetweenResourceFileAndSourceFileMessage";
        /// <summary>
        /// The field name already ends in "Message", so the value equals the field name.
        /// </summary>
        public const string DuplicatePragmaErrorMessage = "DuplicatePragmaErrorMessage";
        public const string NamespaceValidationError = "NamespaceValidationErrorMessage";
        public const string TextualInterfaceSuccess = "TextualInterfaceSuccessMessage";
        /// <summary>
        /// This key is for duplicates in the body, while the next is for duplicates in the
        /// declaration; UserDataTypeImportStrategy logs the declaration one.
        /// </summary>
        public const string ImportErrorDuplicateVariableInBody = "ImportErrorDuplicateVariableInBodyMessage";
        public const string ImportErrorDuplicateVariableInDecl = "ImportErrorDuplicateVariableInDeclMessage";

        /// <summary>
        /// This value and the next have no "Message" suffix.
        /// </summary>
        public const string ImportTextLadParserError = "ImportTextLadParserError";
        public const string ImportTextLadSemanticError = "ImportTextLadSemanticError";
        public const string ImportErrorStandardRetainMismatch = "ImportErrorStandardRetainMismatchMessage";
        /// <summary>
        /// The value lacks the suffix and keeps the spelling "Indicies".
        /// </summary>
        public const string ImportErrorArrayIndiciesAreInvalid = "ImportErrorArrayIndiciesAreInvalid";
        public const string MemberMisMatchInIDBAndSourceOfIDB = "MemberMisMatchInIDBAndSourceOfIDBMessage";
        public const string ArrayIndexOutOfRangeError = "ArrayIndexOutOfRangeErrorMessage";
        /// <summary>
        /// The spelling "Mulitple" is part of the value.
        /// </summary>
        public const string MulitpleBRIVOBEXNetworksError = "MulitpleBRIVOBEXNetworksErrorMessage";
        public const string S7SafetyPragmaError = "S7SafetyPragmaErrorMessage";
        public const string UnsupportedNetworkLanguageError = "UnsupportedNetworkLanguageErrorMessage";
        public const string InstanceDBBlockNameEmptyError = "InstanceDBBlockNameEmptyErrorMessage";
        public const string SectionNameMustBeTempOrConstantOnlyForOB = "SectionNameMustBeTempOrConstantOnlyForOBMessage";
        public const string MlcIdIncorrectFormatError = "MlcIdIncorrectFormatErrorMessage";
        /// <summary>
        /// The value repeats the field name with "Message" appended.
        /// </summary>
        public const string ExportFailedWithNoElementsInInterface = "ExportFailedWithNoElementsInInterfaceMessage";
        /// <summary>
        /// The value inserts "Error" before the suffix: "InvalidLanguageAttributeErrorMessage";
        /// MissingLanguageAttribute follows the same pattern.
        /// </summary>
        public const string InvalidLanguageAttribute = "InvalidLanguageAttributeErrorMessage";
        public const string MissingLanguageAttribute = "MissingLanguageAttributeErrorMessage";

        //// Multilingual text Processing Exceptions
        public const string FileDataCorrupted = "ResourceFileDataIsCorrupted";
        /// <summary>
        /// The values in this group do not follow their field names at all, for example
        /// "MultiLingualTextWithInvalidDocumentOption".
        /// </summary>
        public const string InvalidDocumentOption = "MultiLingualTextWithInvalidDocumentOption";
        /// <summary>
        /// The value is "MultiLingualTextWithInvalidCulture", unlike the field name.
        /// </summary>
        public const string MlcWithInvalidCulture = "MultiLingualTextWithInvalidCulture";
    }
}
