using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Condition of a parameter type only "of interest for the host" :-)
    /// </summary>
    [PublicUse]
    public enum DataTypeConditions
    {
        /// <summary>
        /// Values are implicit from 0. Only appending new members at the end keeps existing values
        /// stable.
        /// </summary>
        no_constant,
        OnlyArrayOfChar,
        InputtypeEqualsOutputtype,
        AlsoClassicAny,
        UnlinkedDbIsAllowed,
        NotSupportedImplicitConversion,
        OnlyArrayElements,
        OnlyArrayElementsAtOutput,
        AccessToClassicAreaOnly,
        NoUntypedConstants,
        NoImplicitConversionAtAll,
        OnlyArrayOfWChar,
        OnlyVariant,
        NoVariant,
        SuppressWarningOnRemote,
        NoArrayOfStructuredTypes,
        IgnoreAccessibilityCheck,
        NotAllowedPrivateProtectedInternalReadOnly,
        EqualType,
        DynBoundsArray,
        ExpressionNotAllowed,
        VariantNotNull,
        OnlyArrayOfBool,
        InputLenEqualsOutputLen,
        OnlyInstanceType,
        ReferenceAllowed,
        /// <summary>
        /// The members from here on were appended after the earlier ones, which keeps the older
        /// values unchanged.
        /// </summary>
        BoolMemberOfStructWithOnlyBoolsAllowed,  // TIA_V13 SP1  special needed for distributed peripherie
        StructOfBoolAllowed,                     // TIA_V13 SP1  special needed for S_MOVE_BOOL
        NoTADBMemory,                            // TIA_V13 SP1  special needed for S_MOVE_X (D)
        NoPeripheralMemory,                      // TIA_V13 SP1  special needed for S_MOVE_X (D)
        ReferenceToFbtAllowed,                   // TIA_V17      special needed for CreateObject
        OnlyCohesiveMemory,                      // TIA_V17      special needed for BLKMOV
        ResolvedSymbolAllowed                    // TIA_V17      special needed for CreateObject
    }
}
