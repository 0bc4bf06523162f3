using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Description for an instruction implementation.
    /// </summary>
    [PublicUse]
#pragma warning disable 1591
    public enum TypeOfInstructionImplementation
    {
        /// <summary>
        /// Zero marks an unknown implementation, and the rest follow in order from 1 to 5.
        /// </summary>
        Unknown = 0,
        Sequence,
        FB,
        SFB,
        FC,
        SFC,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BasicFunctionBlock = 6,
        BasicSystemFunctionBlock = 7,
        BrivobexInstruction = 8,
        BuiltIn = 9,
        CompiledSourceFileInstruction = 10,
        Default = 11,
        Ecl = 12,
        FUNCTION_MODULE = 13,
        Fallback = 14,
        ForeignPLC = 15,
        GraphInstruction = 16,
        Internal = 17,
        InterpretedSourceFileInstruction = 18,
        Library = 19,
        NoImplementation = 20,
        None = 21,
        NotSet = 22,
        Sfb = 23,
        Sfc = 24,
        TiaSfb = 25,
        TiaSfc = 26,
        Undefined = 27,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        LinkedExternalLibrary = 28,
        OriginSystemLibrarian = 29,
        Spl = 30,
        SplLib = 31,
        StandardDerivedFunctionBlock = 32,
        DerivedFunctionBlock = 33,
        DerivedFunction = 34,
        StandardDerivedFunction = 35,
        Built_In = 36,
        OB_Implementation = 37,
        CodeBlock = 38,
        FC_Implementation = 39,
        DB_Implementation = 40,
        NONE = 41,
        // The F-compiler's (050) kind of an instruction implemented by a block of its own (a value after the highest).
        IsL3 = 42,
    }
#pragma warning restore 1591
}
