/*
 * Collects Openness message keys as string constants in one static class. Every constant except
 * ServiceID holds exactly its own identifier as text, so nameof(OpennessMsg.MsgTooLong) and
 * OpennessMsg.MsgTooLong both yield "MsgTooLong".
 */
namespace Siemens.Welrator.Lang.BlockInterface.Definitions
{
  internal static class OpennessMsg
  {
    /// <summary>
    /// ServiceID is the one constant whose text differs from its identifier; it names a feedback
    /// service, not a message.
    /// </summary>
    public const string ServiceID = "BlockInterfaceOpennessFeedbackServiceId";
    public const string MsgUnknownOpennessError = "MsgUnknownOpennessError";
    public const string MsgAldeDorValidationFailed = "MsgAldeDorValidationFailed";
    public const string MsgOpennessImportFailed = "MsgOpennessImportFailed";
    public const string MsgOpennessImportForClassicFailed = "MsgOpennessImportForClassicFailed";
    public const string MsgInternalFindError = "MsgInternalFindError";
    public const string MsgValuesNotSetDueToInvalidType = "MsgValuesNotSetDueToInvalidType";
    public const string MsgInternalCreateError = "MsgInternalCreateError";
    public const string MsgOBSystemMemberMustBeInformative = "MsgOBSystemMemberMustBeInformative";

    /// <summary>
    /// The values in this class are pairwise distinct, so no two constants compare equal.
    /// </summary>
    public const string MsgIsEmpty = "MsgIsEmpty";
    public const string MsgTooLong = "MsgTooLong";

    /// <summary>
    /// MsgMemberIsNotUnique and MsgSectionIsNotUnique, further down, share the IsNotUnique ending
    /// but are separate keys.
    /// </summary>
    public const string MsgMemberIsNotUnique = "MsgMemberIsNotUnique";
    public const string MsgSectionIsNotValidInThisBlock = "MsgSectionIsNotValidInThisBlock";
    public const string MsgParentNotFound = "MsgParentNotFound";

    public const string MsgNoAddToParent = "MsgNoAddToParent";
    public const string MsgAttributeNotSettable = "MsgAttributeNotSettable";
    /// <summary>
    /// MsgMemberNotFound is a prefix of MsgMemberNotFoundViaLookup, so a text search for the
    /// shorter key also finds the longer one; only an exact comparison tells them apart.
    /// </summary>
    public const string MsgMemberNotFound = "MsgMemberNotFound";
    public const string MsgInvalidDataType = "MsgInvalidDataType";

    /// <summary>
    /// MsgInvalidAttribute is a prefix of both MsgInvalidAttributeType and
    /// MsgInvalidAttributeOnReturnMember in the same way.
    /// </summary>
    public const string MsgInvalidAttribute = "MsgInvalidAttribute";
    /// <summary>
    /// MsgAttributeForInvalidType and MsgAttributeForConcreteInvalidType, further down, differ only
    /// by the word Concrete.
    /// </summary>
    public const string MsgAttributeForInvalidType = "MsgAttributeForInvalidType";
    public const string MsgInvalidAttributeType = "MsgInvalidAttributeType";
    public const string MsgInvalidOverlayMember = "MsgInvalidOverlayMember";

    public const string MsgSlotNumberNotSupported = "MsgSlotNumberNotSupported";
    public const string MsgStructPaddedSizeNotAllowed = "MsgStructPaddedSizeNotAllowed";
    public const string MsgValueIsNotChangable = "MsgValueIsNotChangable";
    public const string MsgMemberNotFoundViaLookup = "MsgMemberNotFoundViaLookup";
    public const string MsgSectionIsNotUnique = "MsgSectionIsNotUnique";
    public const string MsgAttributeValueInvalid = "MsgAttributeValueInvalid";
    public const string MsgSystemDefinedFlagCannotBeSet = "MsgSystemDefinedFlagCannotBeSet";
    public const string MsgInformativeFlagValueInvalid = "MsgInformativeFlagValueInvalid";
    public const string MsgFlagInvalid = "MsgFlagInvalid";
    public const string MsgInvalidAttributeOnReturnMember = "MsgInvalidAttributeOnReturnMember";
    public const string MsgXMLIsNotValid = "MsgXMLIsNotValid";

    public const string MsgNoOpennessImporterFound = "MsgNoOpennessImporterFound";
    public const string MsgAttributeList = "MsgAttributeList";
    public const string MsgImportModeSupportDeactivated = "MsgImportModeSupportDeactivated";
    public const string MsgUnknownImportMode = "MsgUnknownImportMode";
    public const string MsgOffsetAnnotationNotAllowedInImportMode = "MsgOffsetAnnotationNotAllowedInImportMode";

    public const string MsgInvalidOffsetsOfMember = "MsgInvalidOffsetsOfMember";
    public const string MsgNoMemberAttributesSupported = "MsgNoMemberAttributesSupported";

    public const string MsgDuplicatedAttributeValue = "MsgDuplicatedAttributeValue";
    public const string MsgWrongAttributeValue = "MsgWrongAttributeValue";
    public const string MsgSubElementsForInvalidDataType = "MsgSubElementsForInvalidDataType";
    public const string MsgBlockReadOnly = "MsgBlockReadOnly";
    public const string MsgAttributeForConcreteInvalidType = "MsgAttributeForConcreteInvalidType";
    public const string MsgAttributeNotSupported = "MsgAttributeNotSupported";
    public const string MsgMemberHasErrors = "MsgMemberHasErrors";
  }
}
