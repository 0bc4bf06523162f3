/*
 * Defines the trace enums: combinable options and output targets, a two-value subsystem kind,
 * one-byte trace categories and one-byte trace levels.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    /// <summary>
    /// Flags: WriteFullXRef | WriteStackTrace = 3 turns on both options, and None = 0 clears all.
    /// </summary>
    [System.Flags]
    internal enum IMTraceOptions
    {
        None = 0x0,
        WriteFullXRef = 0x1,
        WriteStackTrace = 0x2,
    }

    /// <summary>
    /// Flags: targets combine bitwise, e.g. DotNetTrace | PETrace = 5; all three give 7.
    /// </summary>
    [System.Flags]
    internal enum IMTraceOutputTargets
    {
        None = 0x0,
        DotNetTrace = 0x1,
        FileTrace = 0x2,
        PETrace = 0x4
    }

    internal enum SubsystemKind
    {
        Internal,
        Encapsulating
    }

    /// <summary>
    /// Backed by byte, so every member lies in 0 to 255; Misc is 99 and Test takes the top value
    /// 255, and members declared after them use the free numbers from 19 up, so declaration order
    /// and numeric order differ.
    /// </summary>
    internal enum IMTC : byte
    {
        XmlStorage = 0,
        Storage = 1,
        TransactionHandling = 2,
        IdentLookup = 3,
        XRefHandling = 4,
        IdentLifecycle = 5,
        EventingFromOutside = 6,
        CheckAdapt = 7,
        Undo = 8,
        IdentRepository = 9,
        IdentRepositoryDynamics = 10,
        RegisterUnregister = 11,
        Eventing2Clients = 12,
        CopyHook = 13,
        IdentDepository = 14,
        IdentCreation = 15,
        InstructionHandling = 16,
        XmlHandling = 17,
        TypeSystemCompare = 18,
        Misc = 99,
        Test = 255,
        // Members the callers name that this copy lacked.
        Any = 19,
        Configuration = 20,
        CoreObjectDeserialization = 21,
        DeclarationDispatcher = 22,
        DeclarationDispatcher_BRIVOBEX = 23,
        DeclarationDispatcher_DMA = 24,
        DeclarationDispatcher_InlineComments = 25,
        DeclarationDispatcher_LD = 26,
        DeclarationDispatcher_Label = 27,
        DeclarationDispatcher_Segment = 28,
        GeneralMessages = 29,
        IMInternalError = 30,
        IMServices = 31,
        IdentManager = 32,
        NullMCAccess = 33,
        Persistency = 34,
        ServiceProvider = 35,
        Subsystems = 36,
        UpdateAccidentalInstructions = 37,
        UpdateManager = 38,
        VisibilitiesAfterDeclarationDispatcher = 39,
    }

    /// <summary>
    /// Byte values rise from None 0 through Error 1 and Info 2 to Debug 3, so levels compare
    /// numerically.
    /// </summary>
    internal enum IMTraceLevel : byte
    {
        None = 0,
        Error = 1,
        Info = 2,
        Debug = 3
    }
}
