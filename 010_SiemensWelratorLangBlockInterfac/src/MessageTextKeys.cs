/*
 * Holds the string ids of the block interface's feedback messages as compile-time constants, so
 * callers pass and compare ids through these fields rather than through literals.
 */
namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Ids of the block interface's feedback messages, as compile errors carry them in FeedbackMessageId;
    /// each id is the message's name.
    /// </summary>
    internal static class MessageTextKeys
    {
        /// <summary>
        /// nameof turns each field's identifier into its value, so MsgTypeRecursion holds the text
        /// MsgTypeRecursion, and renaming a field changes the id it carries.
        /// </summary>
        public const string MsgTypeDependencyNoLongerExists = nameof(MsgTypeDependencyNoLongerExists);
        public const string MsgTypeDependencyOutOfDate = nameof(MsgTypeDependencyOutOfDate);
        public const string MsgTypeRecursion = nameof(MsgTypeRecursion);
        public const string MsgExtensionMemoryCannotUpdateMember = nameof(MsgExtensionMemoryCannotUpdateMember);
        public const string MsgNoOfStructsExceedsLimit = nameof(MsgNoOfStructsExceedsLimit);
        public const string MsgTypeDimensionLowerBoundTooLow = nameof(MsgTypeDimensionLowerBoundTooLow);
        public const string MsgTypeDimensionConstInvalidType = nameof(MsgTypeDimensionConstInvalidType);
        public const string MsgTypeDimensionUpperBoundTooHigh = nameof(MsgTypeDimensionUpperBoundTooHigh);
        public const string MsgTypeDimensionUpperBoundLower = nameof(MsgTypeDimensionUpperBoundLower);
        public const string MsgTypeDimensionInvalidConstant = nameof(MsgTypeDimensionInvalidConstant);
        public const string MsgTypeDimensionConstNotFound = nameof(MsgTypeDimensionConstNotFound);
        /// <summary>
        /// Being const, these values are copied into the calling code at compile time, so callers
        /// built against an older value keep that value until they are rebuilt.
        /// </summary>
        public const string MsgSizeOfTypeTooLarge = nameof(MsgSizeOfTypeTooLarge);
        public const string MsgTooManyArrayElements = nameof(MsgTooManyArrayElements);
    }
}
