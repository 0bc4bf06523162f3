using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Represents qualifier of a PointeableDataPointOperand
    /// </summary>
    [PublicUse]
    public enum HasIndex : short
    {
        /// <summary>
        /// No index
        /// </summary>
        noIndex = 0,

        /// <summary>
        /// Constant index
        /// </summary>
        constIndex = 1,

        /// <summary>
        /// Variable index
        /// </summary>
        varIndex = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Constant = 3,
        DynIndex = 4,
        FixedIndex = 5,
        HasIndex = 6,
        HasIndexConstant = 7,
        HasIndexNotConstant = 8,
        HasIndexer = 9,
        HasNoIndex = 10,
        INDEXED = 11,
        Index = 12,
        Indexed = 13,
        IndexedWithConstant = 14,
        IsArray = 15,
        NONE = 16,
        No = 17,
        NoIndex = 18,
        None = 19,
        NotIndexed = 20,
        NotUsed = 21,
        OneIndex = 22,
        OptimizedUnindexed = 23,
        SearchTaInfo = 24,
        Static = 25,
        TRUE = 26,
        VarIndexed = 27,
        Variable = 28,
        VariableIndex = 29,
        Yes = 30,
        // Members the callers name that this copy lacked.
        HasIndexAccess = 31,
        Immediate = 32,
        InvalidSyntax = 33,
        HasHiddenIndex = 34,
        MultipleIndex = 35,
    }
}
