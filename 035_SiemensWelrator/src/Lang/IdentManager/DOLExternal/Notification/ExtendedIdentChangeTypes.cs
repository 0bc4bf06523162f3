using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Enumeration flags that indicate the type of the ident changes.
    /// </summary>
    [PublicUse]

#pragma warning disable 1591
    [Flags()]
    public enum ExtendedIdentChangeTypes : long
    {
        None = 0,
        IdentStateChanged = (1L << 0),
        NameChanged = (1L << 1),
        TypeChanged = (1L << 2),
        AddressChanged = (1L << 3),
        /// <summary>
        /// Bit 4 is unused.
        /// </summary>
        ParentSpecificStatementChanged = (1L << 5),
        ValueChanged = (1L << 6),
        AccessObjectsChanged = (1L << 7),
        ParameterAreaChanged = (1L << 8),
        AccessibilityChanged = (1L << 9),
        ReadOnlyChanged = (1L << 10),
        SymbolicAccessChanged = (1L << 11),
        NonRetainChanged = (1L << 12),
        UnlinkedChanged = (1L << 13),
        RangeChanged = (1L << 14),
        ParameterModifiedChanged = (1L << 15),
        StructureModifiedChanged = (1L << 16),
        InterfaceModifiedChanged = (1L << 17),
        FailSafeChanged = (1L << 18),
        RelatedObjectExchanged = (1L << 19),
        ImplicitRegisterPassingChanged = (1L << 20),
        IsByteBoolChanged = (1L << 21),
        SymbolInformationRequested = (1L << 22),
        SymbolInformationPathRequested = (1L << 23),
        DataChildrenModified = (1L << 24),
        /// <summary>
        /// Bits 25 to 27 are unused.
        /// </summary>
        InstructionUsageChanged = (1L << 28),
        /// <summary>
        /// Mask of bits 0 to 51, which covers every change kind above. IdentChanged is true on a
        /// bit test if any of them is set, and Created, Deleted and Merged at bits 60 to 62 lie
        /// outside it.
        /// </summary>
        IdentChanged = (1L << 52) - 1,
        IdentCreated = (1L << 60),
        IdentDeleted = (1L << 61),
        IdentsMerged = (1L << 62),
        UsageCount = (1L << 29),
        Merged = IdentsMerged,
    }
#pragma warning restore 1591
}
