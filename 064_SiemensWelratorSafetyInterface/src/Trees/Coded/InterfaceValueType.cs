using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as Global.
    /// </summary>
    internal enum InterfaceValueType
    {
        Global,
        LocalIdb,
        CallIdb,
        LocallyWiredToItself,
        Constant,
        Interface,
        Tag,
        Label,
        Call,
        Standard,
        CodedIdentification,
        // The value of an evaluable data block, as the interface value factory names it (implicit value).
        EvtalinbleDataBlock,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Accumulator = 12,
        B_CORR = 13,
        Block = 14,
        BlockBodyInstance = 15,
        CallValue = 16,
        CallableFunctionBlock = 17,
        Code = 18,
        CodedCopy = 19,
        CodedDestination = 20,
        CodedRedirect = 21,
        ConstantString = 22,
        Current = 23,
        DataElementsAccess = 24,
        DefaultValue = 25,
        DirectRepresentation = 26,
        DisplayElements = 27,
        GIdb = 28,
        GlobalVariable = 29,
        INOUT_VIRTUAL = 30,
        InitialAccess = 31,
        Instance = 32,
        InterlockIdent = 33,
        LIdb = 34,
        Literal = 35,
        Local = 36,
        LocalDataBlock = 37,
        NonGlobalVariable = 38,
        None = 39,
        NormalAccess = 40,
        NormalAccessForComparison = 41,
        OperandValue = 42,
        Output = 43,
        Parameter = 44,
        PlainValue = 45,
        Pointer = 46,
        Poke = 47,
        TypeParameter = 48,
        UdtValue = 49,
        UnimitedLocalVar = 50,
        UserDataCopy = 51,
        VST_ANY = 52,
        Variable = 53,
        WiredToItself = 54,
        WiredToSelf = 55,
        global = Global,
    }
}
