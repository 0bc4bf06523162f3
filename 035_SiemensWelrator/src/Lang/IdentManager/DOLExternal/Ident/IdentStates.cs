using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    [PublicUse]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    
#pragma warning disable 1591
    [Flags()]
    public enum IdentStates : long
    {
        /// <summary>
        /// No flag is set, which is distinct from Valid. Several error bits may be set together.
        /// </summary>
        Undefined = 0,
        Valid = (1L << 0),
        LinkedObjectNotFound = (1L << 1),
        BlockNotFound = (1L << 2),
        TagNotFound = (1L << 3),
        ConstantNotFound = (1L << 4),
        ParameterChanged = (1L << 5),
        InterfaceChanged = (1L << 6),
        StructureChanged = (1L << 7),
        NameTooLong = (1L << 8),
        NameInvalid = (1L << 9),
        AddressInvalid = (1L << 10),
        AddressDuplicate = (1L << 11),
        NoOffsetAvailable = (1L << 12),
        TypeInvalid = (1L << 13),
        RangeInvalid = (1L << 14),
        InvalidTypesafeAccess = (1L << 15),
        InvalidModifier = (1L << 16),
        InvalidIndex = (1L << 17),
        IndexOutOfRange = (1L << 18),
        TagInvalid = (1L << 19),
        InvalidValue = (1L << 20),
        IdentNotFoundInContext = (1L << 21),
        IdentityChanged = (1L << 22),
        ComponentIsNotMember = (1L << 23), // For typesafe communication to check of type is possible, but typesafe communication is NOT possible
        LibraryVersionInvalid = (1L << 24),
        IsTRef = (1L << 25), // Only used internally, has defined values, is replaced by ParameterChanged in DOL
        InvalidSimpleAccessModifier = (1L << 26),
        ParentLibraryVersionInvalid = (1L << 27),
        InsideMemberAccess = (1L << 28),
        NotSupportedOnCurrentCpu = (1L << 29),
        ModifierNotSupportedOnCurrentPlc = (1L << 30),
        LinkedToWrongObject = (1L << 31),
        /// <summary>
        /// From bit 32 up the shift is done in long, because an int shift by 32 or more would wrap.
        /// </summary>
        AssociatedObjectNotFound = ((long)1 << 32),
        ParentTimestampInvalid = ((long)1 << 33),
        InvalidStructure = ((long)1 << 34),
        DataChildrenModifiedChanged = ((long)1 << 35),
        InvalidIdent = ((long)1 << 36),
        InvalidUnitAccess = ((long)1 << 37),
        MissingUnitReference = ((long)1 << 38),
        UnpublishedUnitAccess = ((long)1 << 39),
        UnpublishedUnitInstanceType = ((long)1 << 40),
        TargetNotAllowed = ((long)1 << 41),
        InvalidDeref = ((long)1 << 42),
        MissingDeref = ((long)1 << 43),
        InvalidUnitTagRange = ((long)1 << 44),
        /// <summary>
        /// The highest bit in use is 45, so new states must take bit 46 or above.
        /// </summary>
        AmbiguousSymbol = ((long)1 << 45),
    }
#pragma warning restore 1591
}
