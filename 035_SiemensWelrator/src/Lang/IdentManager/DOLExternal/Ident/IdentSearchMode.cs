using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    [PublicUse]
    public enum IdentSearchMode : short
    {
        /// <summary>
        /// Search modes in declaration order, with values 0, 1 and 2 in a short.
        /// </summary>
        Persistent,

        Temporary,

        PersTemp,
        BothSubjectToMerge,
        PersistentIdents,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ALL_IDENTS = 5,
        All = 6,
        AllIdents = 7,
        AllParents = 8,
        AlsoImplicitlyCreatedIdents = 9,
        Default = 10,
        Diagram = 11,
        Direct = 12,
        DoNotCheckPers = 13,
        EXCACT_MATCH = 14,
        Existing = 15,
        Extend = 16,
        FindPersOrTemp = 17,
        GLOBAL_CURRENT_BLOCK = 18,
        GetOnlyExistentOne = 19,
        GlobChildFirstOrPara = 20,
        GlobalContext = 21,
        IdentManager = 22,
        IdentNameOptional = 23,
        IdentNameRequired = 24,
        IncludeOnlyTemporaries = 25,
        IncludingSubTypes = 26,
        Local = 27,
        LocalOnly = 28,
        LocationIrrelevant = 29,
        MarkIt = 30,
        NoFilter = 31,
        NoXref = 32,
        None = 33,
        OnlyNotRef = 34,
        OnlyPersistent = 35,
        OnlyReal = 36,
        OnlyTemporary = 37,
        OnlyThisIdentType = 38,
        OnlyValidIdents = 39,
        PERSISTENT_IDENTS = 40,
        Pers = 41,
        PersistentOnly = 42,
        SEARCH_BLOCK = 43,
        Search = 44,
        SearchAlsoInHardLinked = 45,
        SearchDepth = 46,
        SearchOnly = 47,
        SpecifiedScopeOnly = 48,
        StaticAndNonStatic = 49,
        TEMPORARY_IDENTS = 50,
        Temp = 51,
        TemporaryOnly = 52,
        ThisAddrSpaceAndGlobals = 53,
        ThisBlockOnly = 54,
        WithReferencedLibs = 55,
        dsmTopDown = 56,
        searchAllIdentScopes = 57,
        searchCurrentIdentScopes = 58,
        Off = 59,
        BothWithEntireNesting = 60,
        // Searches across transitive references too (the cross-reference's refill).
        TransRef = 61,
        // 069's printing reads a block's constants with it (the repository searches the persistent idents, as its default).
        ConstantsOnly = 62,
        // 050's know-how check reads the idents the user wrote in a block (the repository searches the persistent idents, as its default).
        UserLevel = 63,
        // 054's plain system signature (V0) reads the global constants with it, through the block's scopes up to the CPU (a free value).
        HierarchicalSearch = 64,
    }
}
