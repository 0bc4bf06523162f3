namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory
{
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// Describes the kind of a returned error (if any).
    /// </summary>
    public enum ErrorKindIdentData
    {
        /// <summary>
        /// Success is 0, so default(ErrorKindIdentData) means no error. Members are numbered
        /// implicitly, so append new kinds at the end to keep existing values.
        /// </summary>
        Success,
        InstructionNotFound,
        InstructionVersionMissmatch,
        InstructionEnoIsDeactivateableMissmatch,
        InstructionTheTypeForTheInstanceCanNotBeFound,
        CallMissingBlockType,
        CallMissingName,
        CallParameterMissingSection,
        CallParameterMissingName,
        CallParameterMissingType,
        CallParameterListCanNotBeUsed,
        CallWrongValueInGeneratedIdent,
        CallInvalidName,
        CallInvalidBlockType,
        LabelMissingName,
        ConstantValueParseError,
        ConstantSymbolicAndAbsoluteValueAreEmpty,
        ConstantValueMismatch,
        ConstantNotUsableType,
        ConstantKindMissmatch,
        SimpleAccessModifierIsMissing,
        SimpleAccessBitOffsetNotSupported,
        SimpleAccessBlockNumberNotSupported,
        SimpleAccessRangeNotSupported,
        SimpleAccessSymbolPathNotSupported,
        SimpleAccessTypeNotSupported,
        SimpleAccessWidthNotSupported,
        SimpleAccessKindDoesNotMatch,
        /// <summary>
        /// Each name is prefixed with the ident kind that failed, which matches the TryCreate… data
        /// methods.
        /// </summary>
        IndexIdentCanNotBeCreated,
        IndirectDBAccessTypeCanNotBeUsed,
        IndirectDBAccessBitOffsetIsMissing,
        IndirectDBAccessTypeIsMissing,
        IndirectDBAccessedSymbolIsMissing,
        LocalAccessModifierIsMissing,
        LocalAccessBitOffsetCanNotBeUsed,
        LocalAccessNameCanNotBeUsed,
        LocalAccessTypeCanNotBeUsed,
        LocalAccessTypeIsMissing,
        LocalAccessModifierCanNotBeUsed,
        GlobalAccessModifierIsMissing,
        GlobalAccessModifierCanNotBeUsed,
        GlobalAccessBitOffsetCanNotBeUsed,
        GlobalAccessBitOffsetIsMissing,
        GlobalAccessBlockNumberCanNotBeUsed,
        GlobalAccessBlockNumberIsMissing,
        GlobalAccessKindCanNotBeUsed,
        GlobalAccessNameCanNotBeUsed,
        GlobalAccessRangeCanNotBeUsed,
        GlobalAccessSimpleAccessModifierCanNotBeUsed,
        GlobalAccessTypeCanNotBeUsed,
        GlobalAccessTypeIsMissing,
        GlobalAccessWidthCanNotBeUsed,
        IndexIdentTypeCanNotBeUsed,
        ReferenceReferencedIdentIsMissing,
        ReferenceSymbolPathIsMissing,
        /// <summary>
        /// This kind means the Deref and DerefArray flags of DereferenceKindEOM were both set on
        /// the same data.
        /// </summary>
        DerefAndDerefArrayCanNotBeUsedTogether,
        UserTypeNameIsMissing,
        UserTypeCanNotBeResolved,
        /// <summary>
        /// A user type name was found, but as a system type.
        /// </summary>
        UserTypeHasBeenResolvedBySystemType,
        UserTypeFoundTypeHasWrongBlockType,
        UserTypeFoundTypeHasWrongBlockNumber,
        SystemTypeNameIsMissing,
        SystemTypeCanNotBeResolved,
        SystemTypeFoundTypeHasWrongBlockType,
        SystemTypeFoundTypeHasWrongBlockNumber,
        ExpressionMissingBrivobexUId,
        // Members the PLC languages name that this copy lacked (NoError is Success; the others follow the last one).
        NoError = Success,
        SystemReferenceBlockNumberIsMissing = 67,
        SystemReferenceBlockTypeIsMissing = 68,
        UserReferenceBlockNumberIsMissing = 69,
        UserReferenceBlockTypeIsMissing = 70,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        ConstantCanNotBeParsedException = 71,
        LocalVariableTypeCanNotBeUsed = 72,
        UserTypeCanNotBeAnalyzed = 73,
    }

    /// <summary>
    /// Second step: turns IIdentDataEOM into idents. Failures are returned in IIdentFactoryResult,
    /// and InnerResult holds the cause from any nested data.
    /// </summary>
    public interface IFactoryForIdentsEOM
    {
        /// <summary>
        /// Creates an ident.
        /// </summary>
        /// <param name="identData">The data holder specifying the ident to create.</param>
        /// <param name="location">The data location or error location (if known).</param>
        /// <returns>The return type.</returns>
        IIdentFactoryResult TryCreateIdent(IIdentDataEOM identData, CrossRefLocation? location = null);

        /// <summary>
        /// Creates an ident.
        /// </summary>
        /// <param name="identData">The data holder specifying the ident to create.</param>
        /// <param name="blockInterfaceInfoLocation">The data location of the blockInterfaceInfo or error location (if known).</param>
        /// <param name="typeOperandLocation">The data location of the TypeOperand or error location (if known).</param>
        /// <returns>The return type.</returns>
        IIdentFactoryResult TryCreateCallIdent(IIdentDataEOM identData, CrossRefLocation? blockInterfaceInfoLocation, CrossRefLocation? typeOperandLocation);
    }


    /// <summary>
    /// Interface for the result of an ident factory method.
    /// </summary>
    public interface IIdentFactoryResult
    {
        /// <summary>
        /// Indicates whether an ident could be created successfulyl.
        /// </summary>
        bool Success { get; }

        /// <summary>
        /// Indicates whether an error occured while creating an ident.
        /// </summary>
        bool Error { get; }

        /// <summary>
        /// Gets or sets the type of error that occured.
        /// </summary>
        ErrorKindIdentData ErrorKind { get; set; }

        /// <summary>
        /// Gets the created ident.
        /// </summary>
        IIdent Ident { get; }

        /// <summary>
        /// Gets the data used to create the ident.
        /// </summary>
        IIdentDataEOM IdentDataSource { get; }

        /// <summary>
        /// Gets the ident data that would have been used to create the main ident.
        /// </summary>
        IIdentDataEOM IdentDataError { get; }

        /// <summary>
        /// Gets the inner result (if any).
        /// </summary>
        IIdentFactoryResult InnerResult { get; }
    }
}
