using System;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utilities for Blocks
    /// </summary>
    [PublicUse]
    public static class IecplUtilitiesConstants
    {
        /// <summary>
        /// Maximum length for path name
        /// </summary>
        public const int c_MaximumNameLength = 125;

        /// <summary>
        /// The online projects scope
        /// </summary>
        public const string OnlineProjectScope = "OnlineProject";

        /// <summary>
        /// The life list scope
        /// </summary>
        public const string LifeListScope = "LifeList";

        /// <summary>
        /// The card reader scope
        /// </summary>
        public const string CardReaderScope = "CardReader";

        /// <summary>
        /// The library scope
        /// </summary>
        public const string LibraryScope = "Library";
    }

    /// <summary>
    /// How can an operand be converted implicitly?
    /// </summary>
    [PublicUse]
    public enum ImplicitOperandConvertType
    {
        /// <summary>
        /// The operand cannot be converted by an implicit function
        /// </summary>
        NotImplicitlyConverted,

        /// <summary>
        /// Implicit convert possible, but will not throw an error if something goes wrong
        /// </summary>
        ImplicitConvertWithoutErrorPossible,

        /// <summary>
        /// Implicit convert possible, which will throw an error if something goes wrong
        /// </summary>
        ImplicitConvertWithErrorPossible,
    }

    /// <summary>
    /// Filter for entries returned by <see cref="PLCInfo.IsSupported"/> and similar methods
    /// </summary>
    [PublicUse]
    public enum IsSupportedFilter
    {
        /// <summary>
        /// Get entries that are meant to be visible to the user
        /// </summary>
        UserAccessible,

        /// <summary>
        /// Get entries that are meant to be used internally
        /// </summary>
        SystemInternal,

        /// <summary>
        /// Get entries that may be system internal and user accessible
        /// </summary>
        Unfiltered,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        RemoteReachable = 3,
        SystemReachable = 4,
        All = 5,
    }

    /// <summary>
    /// LCS filter results
    /// </summary>
    [PublicUse]
    public enum LCSFilterResults
    {
        /// <summary>
        /// Show the entry
        /// </summary>
        Show,

        /// <summary>
        /// Grayed
        /// </summary>
        Grayed,

        /// <summary>
        /// Invisible
        /// </summary>
        Invisible,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Allowed = 3,
        Hidden = 4,
        InvisibleLine = 5,
        // The unfiltered state: the editors offer, insert and copy only nodes whose state is zero (None), and the
        // library content gives its usable nodes Enabled.
        None = Show,
        RESULT_TRUE = 7,
        Visible = 8,
        FilterOut = 9,
        LibraryContainer = 10,
        Discard = 11,
        Accept = 12,
        Disabled = 13,
        Enabled = Show,
        Forbidden = 15,
        NotVisible = 16,
        GroupHidden = 17,
    }

    /// <summary>
    /// Namespace of library elements
    /// </summary>
    [PublicUse]
    public enum LibraryElementNamespace : byte
    {
        /// <summary>
        /// Default text from list element library
        /// </summary>
        Default = 0,

        /// <summary>
        /// Text from failsafe library
        /// </summary>
        Failsafe,

        /// <summary>
        /// Guid text
        /// </summary>
        Guid,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Application = 3,
        AutomationSystem = 4,
        Blocks = 5,
        BuildingBlock = 6,
        Data = 7,
        FBD_IEC = 8,
        Global = 9,
        IEC = 10,
        Instruction = 11,
        Interface = 12,
        Invalid = 13,
        LibraryElementOB = 14,
        LibraryElementSystem = 15,
        LibraryInstance = 16,
        Local = 17,
        Platform = 18,
        Project = 19,
        Public = 20,
        Standard = 21,
        Target = 22,
        Types = 23,
        WELRATOR = 24,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Derived = 25,
        Identifer = 26,
        Program = 27,
        SystemSimatic = 28,
        eNone = 29,
        eTIA = 30,
        Safety = 31,
        FAILSAFE = 32,
        classic = 33,
        UserDefined = 34,
        System = 35,
        Plc = 36,
        ProjectWide = 37,
        WhiteList = 38,
        InstructionPart = 39,
        Extended = 40,
        GlobalLibrary = 41,
        // Not yet classified (the code block asks the classifier on first read).
        Undefined = 42,
    }

    /// <summary>
    /// Result of <see cref="MDDDirectAccess"/>
    /// </summary>
    [PublicUse]
    public enum MDDDirectAccessResult
    {
        /// <summary>
        /// Content found and read successfully
        /// </summary>
        Successful,

        /// <summary>
        /// Content was found but there was an error reading it
        /// </summary>
        Readerror,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Ok = Successful,
        Succeeded = Successful,
        PropertyNotAvailableInCurrentContext = 4,
        Success = Successful,
        OK = Successful,
        PopupOccured = 7,
        SUCCESS = Successful,
        NoObject = 9,
    }

    /// <summary>
    /// Used for min-max-properties
    /// </summary>
    [PublicUse]
    public struct MinMax
    {
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610295")]
        public long minimum;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610295")]
        public long maximum;
    }

    /// <summary>
    /// Parameter modes
    /// </summary>
    [PublicUse]
    public enum Mode
    {
        /// <summary>
        /// Undefined
        /// </summary>
        undef = 0,

        /// <summary>
        /// Standard Input Parameter Mode
        /// </summary>
        src = 1,

        /// <summary>
        /// Array
        /// </summary>
        array = 2,

        /// <summary>
        /// Standard Output Parameter Mode
        /// </summary>
        dest = 3,

        /// <summary>
        /// special TIMER, CT-Format (p15 id area crossing)
        /// </summary>
        id = 4,

        /// <summary>
        /// ID with length information
        /// </summary>
        len = 5,

        /// <summary>
        /// direct mode for WITH construct
        /// </summary>
        direct = 6,

        /// <summary>
        /// Input/output parameter mode
        /// </summary>
        local = 7,

        /// <summary>
        /// combines nena data blocks and simple variables in an structure
        /// </summary>
        iecstruct = 8,

        /// <summary>
        /// Pointer parameter mode
        /// </summary>
        pointer = 9,

        /// <summary>
        /// system pointer
        /// </summary>
        sysptr = 10,

        /// <summary>
        /// For D-types, to decide wether they have to be copied or not.
        /// </summary>
        local32 = 11,

        /// <summary>
        /// The modes of a plus statement's parameter (its access and how it is passed), as the plus code generation
        /// reads them; on free values.
        /// </summary>
        READ_ONLY = 12,
        Out = 13,
        InOut = 14,
        loadPointer = 15,
        ptrParamTypeIn = 16,
        ptrParamTypeOut = 17,
        ptrParamTypeInBlock = 18,
        ptrParamTypeOutBlock = 19
    }

    /// <summary>
    /// A OBProperyAttribute for ob settings
    /// </summary>
    [PublicUse]
    public struct OBAttribute
    {
        /// <summary>
        /// Name of the attribute
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610301")]
        public string name;

        /// <summary>
        /// Default value of the attribute. Use name to indicate of this attribtue is available and use interval/minmax or minref/maxref.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610301")]
        public long defaultvalue;

        /// <summary>
        /// Steps concerning the minmax-property
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610301")]
        public long interval;

        /// <summary>
        /// Predefined values. Use defaultvalue to indicate of this attribtue is available and use interval/minmax or minref/maxref.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610301")]
        public MinMax minmax;

        /// <summary>
        /// Id of configuration value which hold the minimum. Use defaultvalue to indicate of this attribtue is available and use interval/minmax or minref/maxref.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610301")]
        public string minref;

        /// <summary>
        /// Id of configuration value which hold the maximum. Use defaultvalue to indicate of this attribtue is available and use interval/minmax or minref/maxref.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610301")]
        public string maxref;
    }

    /// <summary>
    /// Datbaexchange mode of an ob
    /// </summary>
    [PublicUse]
    public enum OBDataExchangeMode
    {
        /// <summary>
        /// none
        /// </summary>
        None = 0,

        Cyclic,

        Synchronous,
    }

    /// <summary>
    /// OB-execution
    /// </summary>
    /// <remarks>Changes to this enum need to be in sync with Siemens.Automation.AgOb.Model.Types.OBExecution</remarks>
    [PublicUse]
    public enum OBExecution
    {
        /// <summary>
        /// as startup: never
        /// </summary>
        Never,

        /// <summary>
        /// as startup: once
        /// </summary>
        Once,

        /// <summary>
        /// as time error: every minute
        /// </summary>
        Every_minute,

        /// <summary>
        /// as time error: hourly
        /// </summary>
        Hourly,

        /// <summary>
        /// as time error: daily
        /// </summary>
        Daily,

        /// <summary>
        /// as time error: weekly
        /// </summary>
        Weekly,

        /// <summary>
        /// as time error: monthly
        /// </summary>
        Monthly,

        /// <summary>
        /// as time error: yearly
        /// </summary>
        Yearly,

        /// <summary>
        /// as time error: end of month
        /// </summary>
        End_of_month,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        None = 9,
    }

    /// <summary>
    /// Possible types of an ob...
    /// </summary>
    [PublicUse]
    public struct OBInterfaceType
    {
        /// <summary>
        /// This value is only relevant for 'classic' interfaces, e.g. OB_Temp_with_ebp_array.
        /// For user-defined orgmans (magic DBs) this value always needs to be empty.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610343")]
        public string typename;

        /// <summary>
        /// Library where company library migth be found as type (win-plc 21)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610343")]
        public int librarynumber;

        /// <summary>
        /// Name and type are independent from each other. Several types may exist with the same name in different libraries.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610343")]
        public MultiLanguageString displayname;
    }

    /// <summary>
    /// ob-library-type ("orgman" usable at deployment ( 1 / 2 ) or currently available but unusable ( 3 )
    /// </summary>
    [PublicUse]
    public enum OBInterfaceTypeOpns
    {
        /// <summary>
        /// Invalid / nothing
        /// </summary>
        Empty,

        /// <summary>
        /// Classic ORGMAN
        /// </summary>
        Classic,

        /// <summary>
        /// Improved ORGMAN
        /// </summary>
        Improved,

        /// <summary>
        /// ORGMAN cannot be used currently e.g. because the SDB / SFB, the "powers-up" the ORGMAN, is missing
        /// </summary>
        NotAvailable,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        None = 4,
        ClassicInterface = 5,
        ImprovedInterface = 6,
        NoInterface = 7,
    }

    /// <summary>
    /// Time error mode of an ob
    /// </summary>
    [PublicUse]
    public enum OBTimeMode
    {
        /// <summary>
        /// no type
        /// </summary>
        None,

        /// <summary>
        ///RTC type
        /// </summary>
        Local,

        /// <summary>
        /// Current time type
        /// </summary>
        System,
        // The name the block's time of day property gives local time (the same number as TimeOfDayMode.LocalSystemTime).
        LocalSystemtime = Local,
    }

    /// <summary>
    /// This specifies how a block should be opened.
    /// </summary>
    [PublicUse]
    public enum OpenMode
    {
        /// <summary>
        /// Open/Edit - the block is protected also contain 4711 but has been fired up
        /// </summary>
        OpenEditable,

        /// <summary>
        /// OpenRO - the block has Open/Edit protection but not 4711, so we are allowed to view it
        /// </summary>
        OpenReadOnly,

        /// <summary>
        /// Viewonly - the block contains 4711 so it will not be shown to us
        /// </summary>
        OpenProtected,

        /// <summary>
        /// Denied - this should not happen, but if it does we are not allowed near this block
        /// </summary>
        OpenDenied,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Denied = 4,
        Disabled = 5,
        EditAccess = 6,
        Editable = 7,
        KnowHowProtected = 8,
        KnowHowProtectedButForcedKHFrameOpened = 9,
        LockedByUserInOtherApplication = 10,
        LockedByUserInOtherSession = 11,
        NoAccess = 12,
        None = 13,
        ProjectConnectionLost = 14,
        Protected = 15,
        ProtectedInUse = 16,
        ReadOnly = 17,
        ReadOnlyExclusive = 18,
        ReadWrite = 19,
        Repository = 20,
        Plain = 21,
        Debug = 22,
        DoNotOpen = 23,
        Edit = EditAccess,
        // The modes the safety program's compiler description (073) opens blocks with: editable (aware of the editor), view only (read only), and in the graph editor (a value of its own).
        EditAware = OpenEditable,
        ViewOnly = OpenReadOnly,
        OpenGraphEditor = 24,
    }

    /// <summary>
    /// Optimization types for Data- and Instance-data-blocks
    /// </summary>
    [PublicUse]
    public enum Optimization
    {
        /// <summary>
        /// Fully structured addressing, e.g. data.struct.element[index].subelement
        /// </summary>
        Standard,

        /// <summary>
        /// Absolute or direct addressing, e.g. data.offset.bit, no longer possible to have structure
        /// </summary>
        Optimized,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ClassicOb = 2,
        ClassicPlusOb = 3,
        MemberValueUnknown = 4,
        ON = 5,
        UNSET = 6,
        Unoptimized = 7,
        NotOptimized = 8,
    }

    /// <summary>
    /// a bitfield to select what scope the image has (also used in fileformat.hpp)
    /// </summary>
    [PublicUse]
    public enum PlcScope : byte
    {
        /// <summary>
        /// PLC scope not defined
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// PLC scope S7-300
        /// </summary>
        S7300,

        /// <summary>
        /// PLC scope S7-400
        /// </summary>
        S7400,

        /// <summary>
        /// PLC scope S71200
        /// </summary>
        S71200,

        /// <summary>
        /// PLC scope S71500
        /// </summary>
        S71500,

        /// <summary>
        /// PLC scope S71200G2
        /// </summary>
        S71200G2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ADVANCED_CONTROLLER = 6,
        AWL_PROGRAM_BLOCK = 7,
        AWL_TRANSACTION_UNIT = 8,
        AirCodeGenerator = 9,
        Algorithm = 10,
        Archive = 11,
        Automation400Compact = 12,
        BRIVOBEX_S7_1500 = 13,
        BlockLogic = 14,
        CapPlc = 15,
        Classic = 16,
        Controller = 17,
        DlogBilTab = 18,
        DlogPrdCon = 19,
        FailSafePLCOnly = 20,
        FamilyS7_1200 = 21,
        FamilyS7_1500 = 22,
        Firmware = 23,
        GlobalLibrary = 24,
        Hardware = 25,
        HardwareCarrier = 26,
        HmiTarget = 27,
        IPAS = 28,
        IXRORIO7 = 29,
        InstanceDB = 30,
        Instance_DLC = 31,
        Instance_LC = 32,
        Isa88 = 33,
        Library = 34,
        Local = 35,
        LocalHost = 36,
        LogicModule = 37,
        MDD3 = 38,
        MDD3k = 39,
        MDD4 = 40,
        Major2 = 41,
        Mc = 42,
        MultiDomain = 43,
        NONE = 44,
        None = 45,
        Nortavel = 46,
        OB_BI_NotPossible = 47,
        OP = 48,
        OnlineOfflineLibrary = 49,
        OpcUa = 50,
        // Other names of the families above: the scope is set under those, and read under these too.
        Plc1200 = S71200,
        Plc1200G2 = S71200G2,
        Plc1500 = S71500,
        Plc400V1 = 54,
        Plc400V2 = 55,
        Plus = 56,
        PlusPLC = 57,
        Project = 58,
        S1500 = 59,
        S71200G = 60,
        S71500MP = 61,
        S7200 = 62,
        S7300EX = 63,
        S7300OrEarlier = 64,
        S7400EX = 65,
        S7STEP7V58OrHigher = 66,
        S7UnknownPlc = 67,
        S7WinAC = 68,
        S7_1200 = 69,
        S7_1200_BASIC = 70,
        S7_1200_G2 = 71,
        S7_1200_RB = 72,
        S7_1500 = 73,
        S7_1CPU = 74,
        S7_300 = 75,
        S7_400 = 76,
        S7plus = 77,
        S7plus_1500 = 78,
        S7plus_HMI = 79,
        SPL_PROGRAM_BLOCK = 80,
        SW400 = 81,
        Safety = 82,
        Simulated = 83,
        SimulationS7Advanced = 84,
        Simulator = 85,
        SoScW = 86,
        StandardPLC = 87,
        TC_HG_AsyncNotSupported = 88,
        TIA_1200_1500 = 89,
        TIA_1500 = 90,
        TargetSIMATIC_C7 = 91,
        TargetTIS7 = 92,
        TargetTIS7v14 = 93,
        URTS300 = 94,
        Ultra = 95,
        V = 96,
        V15 = 97,
        V63S = 98,
        VPlc = 99,
        VirtualBasedPlc = 100,
        XPRODUCT = 101,
        machSpecific = 102,
        pdev = 103,
        plc1200 = 104,
        plc1200G2 = 105,
        plc1500 = 106,
        tiaIxsaLorPLC = 107,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        CPU = 108,
        Control = 109,
        Failsafe = 110,
        HwStation = 111,
        Motion = 112,
        MotionDrive = 113,
        OpenModbusClient = 114,
        PLCSCOPE_LIVA = 115,
        Plc1200Sim = 116,
        ProjectLibrary = 117,
        SERIE = 118,
        Undefined = 119,
        V1_SERIE = 120,
        g1500 = 121,
        g1500v2 = 122,
        g1500v3 = 123,
        g1500PlcSim = 124,
        s7AdvancedExPlcSim = 125,
        BlockLocal = 126,
        IxsaLor_V17_Update3 = 127,
        IxsaLor = 128,
        S7_300PLUS = 129,
        Asypt = 130,
        Mini = 131,
        SIMATIC_S7_300 = 132,
        SIMATIC_S7_400 = 133,
        SIMATIC_S7_1500 = 134,
        SIMATIC_S7_1200 = 135,
        SIMATIC_S7_SF = 136,
        PlcS7300 = 137,
        S73xx = 138,
        S74xx = 139,
        PlusCode = 140,
        GDPlc = 141,
        OdkOffline = 142,
        S7Sim = 143,
        M7SW = 144,
        PybindingInteropInterface = 145,
        Range1500 = 146,
        Basic = 147,
        Simulation = 148,
        // The controller kinds the safety runtime group values (054) give a minimum F-OB cycle time (values after the highest).
        Elan = 149,
        Profisafe = 150,
        ProfisafePa = 151,
        // The small PLC types the safety UI (074) compares with (values of their own, high in the byte).
        Micro = 240,
        s7fp_mini = 241,
        // The scopes the safety printing tells apart (069): the S7-1500 under the names it gives it (its named value types
        // are printed for it alone), and the S7-1500 H and T CPUs, whose cycle times it prints unconverted (values after
        // the highest, apart from it).
        Plc = S7_1500,
        Alpha = S7_1500,
        S7_1500_H = 190,
        S7_1500_T = 191,
        // The scopes the safety program (073) names: the S7-1200 and S7-1500 as the members above; the not optimized S7-1200, the software S7-1500, the Nx and the S7 family values of their own (after the highest).
        CPU_1500 = S71500,
        CPU_1200 = S71200,
        CPU_1200_optimized = S71200,
        CPU_1200_notoptimized = 242,
        WELRATOR_S7_1200 = S71200,
        WELRATOR_S7_1500 = S71500,
        WELRATOR_S7_1500_SW = 243,
        Nx = 244,
        S7 = 245,
        // The kinds of F-controller 054's runtime group logic tells apart for the synchronous cycle OB (values after the highest).
        SafetyControllerAny = 246,
        SafetyTechFunctionModule = 247,
        // The S7-1500 pro CPU, which 050's F-compiler targets apart (a value of its own, free in the byte).
        Cpu_1516pro = 152,
        // The scopes 050's local data check asks of the CPU together (values after the highest, free in the byte; no scope holds
        // the bits of both, so the check runs for every CPU).
        CentralProcessingUnit = 248,
        LanguageS7 = 249,
    }

    /// <summary>
    /// Display format for plc watch-/force-tables symbols
    /// </summary>
    /// <remarks>
    /// Do not edit this enum: If you chage anything you are most likely out of sync with Pure WATCH_FORCE::DISPLAY_FORMAT)
    /// </remarks>
    [PublicUse]
    public enum PlcWatchAndForceTableDisplayFormat
    {
        Undef = 0,

        /// <summary>
        /// Engineering-Type ANY-Pointer
        /// </summary>
        Any_pointer = 1,

        BCD = 2,

        Bin = 3,

        Bool = 4,

        Character = 5,

        Character_sequence = 6,

        Date = 7,

        DATE_AND_TIME = 8,

        DEC_sequence = 9,

        DEC_signed = 10,

        DEC_unsigned = 11,

        Hex = 12,

        Block_number = 13,

        Octal = 14,

        /// <summary>
        /// Engineering-Type ANY-Pointer
        /// </summary>
        Pointer = 15,

        Float = 16,

        Counter = 17,

        WELRATOR_Time = 18,

        String = 19, // Visu: STRING

        Time = 20,

        TIME_OF_DAY = 21,

        Unicode_character = 22,

        /// <summary>
        /// Visu: WSTRING
        /// </summary>
        Unicode_character_sequence = 23,

        /// <summary>
        /// Visu: WSTRING
        /// </summary>
        Unicode_string = 24,

        Symbolic = 25,
        Default = 26,
    }


    /// <summary>
    /// Pre Defined Trigger codes for watch and force table
    /// </summary>
    [PublicUse]
    public enum PlcWatchAndForceTablePreDefinedTrigger
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undef = 0,

        /// <summary>
        /// Permanent
        /// </summary>
        Permanent = 1,

        /// <summary>
        /// Permanent at start
        /// </summary>
        PermanentAtStart = 2,

        /// <summary>
        /// Once only at start
        /// </summary>
        OnceOnlyAtStart = 3,

        /// <summary>
        /// Permanent at end
        /// </summary>
        PermanentAtEnd = 4,

        /// <summary>
        /// Once only at end
        /// </summary>
        OnceOnlyAtEnd = 5,

        /// <summary>
        /// Permanent at stop
        /// </summary>
        PermanentAtStop = 6,

        /// <summary>
        /// Once only at stop
        /// </summary>
        OnceOnlyAtStop = 7,
        OnOperatorClick = 8,
    }

    /// <summary>
    /// Type of a plus-binary
    /// </summary>
    [PublicUse]
    public enum PlusBinaryType
    {
        /// <summary>
        /// The binary is undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The binary is the PLC variant
        /// </summary>
        Plc,

        /// <summary>
        /// The binary is the Simulation variant
        /// </summary>
        Simulation,

        /// <summary>
        /// The binary is the plc variant when using project.vplc
        /// </summary>
        VPlc,
        ToSimulation,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Compiled = 5,
        LowPerformance = 6,
        Sim = 7,
        SimLibrary = 8,
        SimulationSupportBinary = 9,
        SoftwareProgrammableController = 10,
        Unencrypted = 11,
        VPLC = 12,
        VPLCUnencrypted = 13,
        VPlcSupportBinary = 14,
        VirtualPlc = 15,
        VirtualProgrammableController = 16,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AdvancedSimulation = 17,
        AdvancedSimulationCode = 18,
        LinkTable = 19,
        None = 20,
        PlcBinary = 21,
        Regular = 22,
        SimBinary = 23,
        Simulated = 24,
        SimulationBinary = 25,
        VPlcBinary = 26,
        Virtual = 27,
        VirtualPlcBinary = 28,
        SimulationSupport = 29,
        ToPLC = 30,
        ToVPLC = 31,
        // 073's F-code block asks for the closed immediate table of the output interface's binary (a free value).
        OutputInterface = 32,
    }

    /// <summary>
    /// Action to perform when downloading a PLUS program
    /// </summary>
    [PublicUse]
    public enum PlusDownloadAction
    {
        /// <summary>
        /// Nothing to do
        /// </summary>
        None,

        /// <summary>
        /// ProgramBlock should be erased on target
        /// </summary>
        Ignore,

        /// <summary>
        /// ProgramBlock should be new created on target
        /// </summary>
        Create,

        /// <summary>
        /// ProgramBlock should be overwritten on target
        /// </summary>
        Overwrite,

        /// <summary>
        /// ProgramBlock should be deleted on target and new downloaded to target
        /// </summary>
        Replace,

        /// <summary>
        /// ProgramBlock should be deleted on target
        /// </summary>
        Delete,

        /// <summary>
        /// The action is not decided yet.
        /// </summary>
        Unknown,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        ACTINGAS_Delete = 7,
        ACTINGAS_Unknown = 8,
        ACTION_DELETE = 9,
        ACTION_UNKNOWN = 10,
        Add = 11,
        Both = 12,
        ChangeAttributes = 13,
        CombiUpDownload = 14,
        ConfiguredTypeDelete = 15,
        DELETE = Delete,
        DOWNLOAD = 16,
        DOWNLOADACTION_REDOWNLOAD_BLOCK = 17,
        DeleteAnyway = 18,
        DeleteDeltaDownload = 19,
        DeleteEvents = 20,
        DeleteModifyOnlineAndLoad = 21,
        DeleteOnline = 22,
        Download = DOWNLOAD,
        DownloadBlockOnly = 23,
        DownloadOnly = 24,
        EditAndLoad = 25,
        EquivalentObjectNoAction = 26,
        Fail = 27,
        ForceDownload = 28,
        ForceReinit = 29,
        INSERT = 30,
        Initial = 31,
        Insert = INSERT,
        Load = 32,
        LoadForce = 33,
        LoadOffline = 34,
        ModificationImpossible = 35,
        Modified = 36,
        Move = 37,
        NONE = None,
        NOTHING = 38,
        NO_CHANGE = 39,
        NoAction = 40,
        NoDownload = 41,
        NoOnlineData = 42,
        Nothing = NOTHING,
        OFFLINE = 43,
        OVERWRITE = Overwrite,
        OverwriteCompatible = 44,
        OverwriteWithBody = 45,
        OverwriteWithData = 46,
        REPLACE = Replace,
        Reinitial = 47,
        Reload = 48,
        Rename = 49,
        ReplaceDeleted = 50,
        ReplaceInPlc = 51,
        ReplaceLowLatencyInPlc = 52,
        ReplaceWithCold = 53,
        ReplaceWithReboot = 54,
        SKIP = 55,
        Set = 56,
        StopDownload = 57,
        StructureTraverse = 58,
        Transient = 59,
        Treat = 60,
        UPDATE = 61,
        UPLOAD_AND_COMPARE = 62,
        Unchanged = 63,
        Update = UPDATE,
        UpdateObject = 64,
        created = 65,
        deleted = 66,
        dlAdd = 67,
        dlDelete = 68,
        dlDeleteAndDLPendingMove = 69,
        dlReplace = 70,
        mlfbChangedRecreateOnlyInOffline = 71,
        recreated = 72,
        written = 73,
        // The actions the safety program's load (073) names, values of their own (after the highest): its switches and bulk changes tell them apart.
        LoadOfflineToNode = 74,
        LoadSimplified = 75,
        CreateBlockWithStandardHandling = 76,
        OverwriteBlockForInstanceUpdater = 77,
        OverwriteBlockDuringCorrectionLoad = 78,
        KeepBlock = 79,
        DeleteBlock = 80,
        Selected = 81,
        CompileOnly = 82,
        Keep = 83,
        Pull = 84,
        New = 85,
        DoNothing = 86,
    }

    /// <summary>
    /// Download command
    /// </summary>
    [PublicUse]
    public enum PlusDownloadCommand
    {
        /// <summary>
        /// ignore
        /// </summary>
        Ignore = 0,

        /// <summary>
        /// Try to transmit the program block in one telegram. If the size of the program to to big, then complete computing of all binaries is needed.
        /// </summary>
        Complete,

        /// <summary>
        /// Try to transmit the program block in several telegrams. If the size of the program to to big, then complete computing of all binaries is needed.
        /// </summary>
        Delta,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AllBlocks = 3,
        CHANGE_ON_CPU = 4,
        ChangedBlocks = 5,
        CompleteDownload = 6,
        CompleteLoad = 7,
        Delete = 8,
        DeltaDownload = 9,
        Download = 10,
        DownloadDataBlockGoOnline = 11,
        DownloadEverything = 12,
        Incremental = 13,
        Initial = 14,
        LOADALL = 15,
        Load = 16,
        LoadCompleteToCpu = 17,
        LoadOffline = 18,
        None = 19,
        Reload = 20,
        ReplacePlc = 21,
        Reset = 22,
        UPLOAD = 23,
        Unknown = 24,
        nocommand = 25,
    }

    /// <summary>
    /// Code comparision description
    /// </summary>
    [PublicUse]
    public enum PlusDownloadCompareDescription
    {
        /// <summary>
        /// No description available
        /// </summary>
        None = 0,

        /// <summary>
        /// Timestamp changed
        /// </summary>
        TimestampChange,

        /// <summary>
        /// The timestamp and the block data block is different
        /// </summary>
        TimestampChangeWriteDbl,

        /// <summary>
        /// Interface changed
        /// </summary>
        InterfaceChange,

        /// <summary>
        /// Interface changed but missing variables are replaced
        /// </summary>
        InterfaceChangeUnlinked,

        /// <summary>
        /// Interface changed compatible
        /// </summary>
        CompatibleInterfaceChange,

        /// <summary>
        /// Something with DB related compare (Probably CpuDBs)
        /// </summary>
        CpuDB,

        /// <summary>
        /// Many changes in interface, probably low latency state changed
        /// </summary>
        LowLatencyChanged,

        /// <summary>
        /// In order to ensure project consistency we need to download this block (e.g. call child blocks)
        /// </summary>
        RequiredForConsistency,

        /// <summary>
        /// Culture changed
        /// </summary>
        CultureChange,

        /// <summary>
        /// Initial value of a DB has been changed
        /// </summary>
        InitialChangedDB,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        COMPAREDESC_BLOCK_DBWRITDBL_LCOMPILERUSEDATE = 11,
        COMPAREDESC_BLOCK_DBWRITDBL_STEPVERSION = 12,
        COMPAREDESC_BLOCK_LOADRELEVANT = 13,
        COMPAREDESC_BLOCK_NUMBER = 14,
        COMPARE_DESC_SKIP_NOD_TYPE_DEL_AND_INS = 15,
        ChangeInterfaceAttributesWithoutValues = 16,
        Consistent = 17,
        Deleted = 18,
        DependenceHasChanged = 19,
        DifferentAttributes = 20,
        DifferentLowLatencyAttribute = 21,
        IgnoreCPUDB = 22,
        KeepValueBlock = 23,
        LTR_CHANGED = 24,
        MarkedForDelete = 25,
        MissingReinitRights = 26,
        Modified = 27,
        ModifiedDependantComponent = 28,
        NONE = None,
        NoCompatible = 29,
        NoCompatibleLanguage = 30,
        NoCompatibleMemoryLayout = 31,
        NotSupported = 32,
        RelatedToArraySpecialization = 33,
        SpecializedArray = 34,
        TypeId = 35,
        Undefined = 36,
        UnknownObject = 37,
    }

    /// <summary>
    /// State of the program blocks comparison
    /// </summary>
    [PublicUse]
    public enum PlusDownloadCompareState
    {
        None = 0,

        /// <summary>
        /// Blocks are equal
        /// </summary>
        Equal,

        /// <summary>
        /// Block only available offline
        /// </summary>
        OfflineOnly,

        /// <summary>
        /// Block only available online
        /// </summary>
        OnlineOnly,

        /// <summary>
        /// Blocks are different
        /// </summary>
        Different,

        /// <summary>
        /// Not compared yet.
        /// </summary>
        Unchecked,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AlwaysInTarget = 6,
        BlockMissing = 7,
        BlockSourceDifferent = 8,
        COMPARESTATE_DifferentState = 9,
        COMPARESTATE_OfflineBeforeOnline = 10,
        COMPARESTATE_OfflineOnly = 11,
        COMPARESTATE_OnlineBeforeOffline = 12,
        COMPARESTATE_OnlineOnly = 13,
        ChangedOfflToTarget = 14,
        DIFFERENT = Different,
        Delete = 15,
        Deleted = 16,
        DeletedOnline = 17,
        Differ = 18,
        DifferentBlock = 19,
        DifferentCompilationSource = 20,
        DifferentEvent = 21,
        DifferentSemantic = 22,
        EQUAL = Equal,
        Error = 23,
        Existing = 24,
        IdenticalOnline = 25,
        InstanceAssigned = 26,
        IntentionallyDifferent = 27,
        LocalMissingTrgFound = 28,
        LocalMissingTrgOnly = 29,
        Modified = 30,
        NONE = None,
        New = 31,
        NotInController = 32,
        OFFLINE_ONLY = OfflineOnly,
        ONLINE_OFFLINE_EQUAL = 33,
        ONLINE_OFFLINE_NAME = 34,
        ONLINE_ONLY = OnlineOnly,
        ONLY_OFFLINE = 35,
        ONLY_ONLINE = 36,
        OfflineOnlineDifferenceMinor = 37,
        OfflineOnlineEqual = 38,
        OnlyOffline = ONLY_OFFLINE,
        OnlyOnline = ONLY_ONLINE,
        PropertyChange = 39,
        SYNC = 40,
        Same = 41,
        SameBlockContentOnlySignature = 42,
        SourceMissing = 43,
        StateRelevant = 44,
        TargOnlyTRGNotEqual = 45,
        Unknown = 46,
        dlModified = 47,
    }

    /// <summary>
    /// Code synchronisation description
    /// </summary>
    [PublicUse]
    public enum PlusDownloadSyncDescription
    {
        /// <summary>
        /// No description available
        /// </summary>
        None = 0,

        /// <summary>
        /// Choose the latest version of download
        /// </summary>
        GetLatest,

        /// <summary>
        /// Try to merge both sources
        /// </summary>
        Merge,

        /// <summary>
        /// No synchronisation.
        /// </summary>
        NoSync,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Merged = 4,
        NONE = None,
        Replaced = 5,
        SYNCDESCR_NoNewExist = 6,
        SYNCDESCR_OnlineOnly = 7,
        SYNCDESCR_Unsynchronized = 8,
        Undefined = 9,
        Unknown = 10,
        UseConnectionDataForSync = 11,
        // The synchronization states the safety program's load messages (073) name, values of their own (after the highest).
        NotSynchronized = 12,
        Synchronized = 13,
        OverwriteDiff = 14,
        OverwriteSame = 15,
    }

    /// <summary>
    /// What actions have been prohibited
    /// </summary>
    [PublicUse]
    [Flags]
    public enum ProhibitedActions : byte
    {
        /// <summary>
        /// none
        /// </summary>
        None = 0,

        /// <summary>
        /// Download
        /// </summary>
        Download = 1,

        /// <summary>
        /// Upload
        /// </summary>
        Upload = 2,

        /// <summary>
        /// Edit
        /// </summary>
        Edit = 4,

        /// <summary>
        /// Usage in program
        /// </summary>
        UseInProgram = 8,

        /// <summary>
        /// All
        /// </summary>
        All = Download | Upload | Edit | UseInProgram,
        // Members the PLC languages name that this copy lacked (values follow the last one; the two that the object
        // state tests, CanEdit and CanUseInProgram, are the bits their tests name).
        BlockExportToXmlFilePossibleConstraint = 16,
        // The block logic returns it for blocks the target does not support: only display is left.
        DisplayOnlyMode = All,
        DownloadInModifiedStateAction = Download,
        EditInProgrammingEditor = Edit,
        EditSupport = 20,
        InstanceReferenceConstraint = 21,
        OnlineSupport = 22,
        OpenMode = 23,
        PlaceholderSupport = 24,
        SaveAction = 25,
        UseInUserProgram = UseInProgram,
        StartProgNormal = 27,
        Backup = 28,
        GoOffline = 29,
        StartProgDebug = 30,
    }

    /// <summary>
    /// Project versions
    /// </summary>
    [PublicUse]
    public enum ProjectVersion : uint
    {
        /// <summary>
        /// No Version defined - project timestamps are not touched
        /// </summary>
        None = 0,

        /// <summary>
        /// Old DBs are used (storage), but no timestamps-information is available. All blocks get a new timestamp
        /// </summary>
        Undefined = 0xFFFFFEFF,

        /// <summary>
        /// PROJECT 5.4 / PL 4.5
        /// </summary>
        V13_01 = 0x0D000100,

        /// <summary>
        /// PROJECT 5.5 / PL 4.6
        /// </summary>
        V14_00 = 0x0E000000,

        /// <summary>
        /// PROJECT 5.5+SP2 / PL 4.6+SP2
        /// </summary>
        V14_01 = 0x0E000100,

        /// <summary>
        /// PROJECT 5.6 / PL 4.6
        /// </summary>
        V15_00 = 0x0F000000,

        /// <summary>
        /// PROJECT 5.6.1 / PL 4.6.1
        /// </summary>
        V15_10 = 0x0F010000,

        /// <summary>
        /// PROJECT 5.7 / PL 4.7
        /// </summary>
        V16_00 = 0x10000000,

        V17_00 = 0x11000000,

        V18_00 = 0x12000000,

        V18_01 = 0x12000100,

        V19_00 = 0x13000000,

        V20_00 = 0x14000000,

        V21_00 = 0x15000000,

        /// <summary>
        /// The current version
        /// </summary>
        Current = 0x15000000,
        // Members the PLC languages name that this copy lacked: the version each name means (PV15_01 is 15.1, as V15_10);
        // PV14_06, PV14_0A and PV18_0A, which no member confirms, keep values after the last one.
        PV14_06 = 4294967040,
        PV14_0A = 4294967041,
        PV15_00 = V15_00,
        PV15_01 = V15_10,
        PV16_00 = V16_00,
        PV17_00 = V17_00,
        PV18_00 = V18_00,
        PV18_0A = 4294967047,
        PV19_00 = V19_00,
        PV20_00 = V20_00,
        PV21_00 = V21_00,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Invalid = 4294967051,
        Version_Mask = 4294967052,
        Augmentation_Mask = 4294967053,
    }


    /// <summary>
    /// A delegated which holds the name and the new value
    /// </summary>
    [PublicUse]
    public delegate void PropertyChanged([NotNull] string property);

    /// <summary>
    /// A delegated which holds the name and the new value
    /// </summary>
    [PublicUse]
    public delegate void PropertyChanging([NotNull] string property);

    /// <summary>
    /// Protection level of a block
    /// </summary>
    [PublicUse]
    public enum ProtectionLevel : byte
    {
        /// <summary>
        /// none
        /// </summary>
        None = 0,

        /// <summary>
        /// Password for write Protection
        /// </summary>
        WriteProtected = 1,

        /// <summary>
        /// System_Knowhow_Protection (+4570)
        /// </summary>
        SystemKnowHowProtected = 2,

        /// <summary>
        /// generated block
        /// </summary>
        GeneratedBlock = 3,

        /// <summary>
        /// Block's source code will not be written to the target
        /// </summary>
        UserKnowHowProtected = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ActiveIsolation = 5,
        CopyProtect = 6,
        Encrypted = 7,
        ExecuteOnly = 8,
        Frozen = 9,
        KH = 10,
        KnowHow = 11,
        KnowHowProtect = 12,
        KnowHowProtected = 13,
        NoProtection = 14,
        NoReadPassword = 15,
        NoReadWriteProtection = 16,
        Optimized = 17,
        READ_PROTECTION = 18,
        SP7KHE2 = 19,
        SystemGenerated = 20,
        WRITE_PROTECTION = 21,
        WriteProtection = 22,
        WriteProtectionWithPassword = 23,
        // Levels a user data type's protection is set to.
        ReadLock = 24,
        WriteProtectedWithTOPSPasswordAllowed = 25,
        WriteProtectedWithCustomPasswordAllowed = 26,
    }

    internal enum Role
    {
        Step7 = 0,//no SDT inside of UDTs

        Step7SDTInUDT = 5,

        SafetyCodedBlock = 6,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ObjectHandling = 7,
    }

    /// <summary>
    /// Import options
    /// </summary>
    [PublicUse]
    [Flags]
    public enum SWImportOptions
    {
        /// <summary>
        /// No options
        /// </summary>
        None = 0,

        /// <summary>
        /// Ignore structural changes
        /// </summary>
        IgnoreStructuralChanges = 1,

        /// <summary>
        /// Do not check referenced objects (epp)
        /// </summary>
        IgnoreMissingReferencedObjects = 2,

        /// <summary>
        /// Ignore user attributes which may not exist deut to different versions
        /// </summary>
        IgnoreUnitAttributes = 4,
        // Members the PLC languages name that this copy lacked (free bits of their own: the imports test them with HasFlag).
        Flags_ImportIntoSourceGroupInsteadOfLibrary = 16,
        WithoutInterface = 32,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        CreateMissingCalls = 8,
    }

    /// <summary>
    /// Setting options
    /// </summary>
    [PublicUse]
    public enum SettingsTypeBlockLogic
    {
        /// <summary>
        /// The setting is not defined
        /// </summary>
        TargetDefault = 0,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DefaultSettings = 1,
    }

    /// <summary>
    /// Identifies the content of the streamID supplied with <see cref="Sections"/>
    /// </summary>
    [PublicUse]
    public enum StorageChangedKind
    {
        /// <summary>
        /// StreamId is an ID GUIDCHANGED_ELEMENT_xxx
        /// </summary>
        LIBRARY = 0,

        /// <summary>
        /// StreamId is an ID GUIDCHANGED_ELEMENT_xxx
        /// </summary>
        ELEMENT = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        LibraryTypeOrGlobal = 2,
        Storage = 3,
    }

    /// <summary>
    /// Timestamp changed
    /// </summary>
    [PublicUse]
    public delegate void TimestampChanged(ICoreObject coreBlock);

    /// <summary>
    /// Influence of this change on compiling
    /// </summary>
    [PublicUse]
    public enum TimestampRelevance
    {
        /// <summary>
        /// no element found
        /// </summary>
        None,

        /// <summary>
        /// most changes
        /// </summary>
        Modified,

        /// <summary>
        /// code modification (text-change)
        /// </summary>
        Code = 4,

        /// <summary>
        /// a change in the interface
        /// </summary>
        Interface = 6,

        /// <summary>
        /// either a code or an interface modification
        /// </summary>
        LoadRelevant = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BilblockRelevant = 7,
        Close = 8,
        Comments = 9,
        Implicitly = 10,
        Invalid = 11,
        Logic = 12,
        MemberChangesWithSideEffectOnInstances = 13,
        NoUploadOrCompile_Open = 14,
        NoUploadOrCompile_Write = 15,
        TimestampRelevant = 16,
        TypeConsistency = 17,
        UploadRelevantOpen = 18,
        UploadRelevantWrite = 19,
    }

    /// <summary>
    /// Types of timestamps to be supplied for <see cref="Automation.CommonServices.IBuildSetting.SetSystemDefinedTimeStamp"/>
    /// </summary>
    [PublicUse]
    public enum TimestampType
    {
        /// <summary>
        /// invalid Timestamp, for debugging only.
        /// </summary>
        Undef = 0,

        /// <summary>
        /// This property should _never_ be used for actual building.
        /// </summary>
        Modification = 1,

        /// <summary>
        /// This property should _never_ be used for actual building.
        /// in this case more timestamps are invalid for this element!
        /// </summary>
        LoadRelevantModification = 2,

        /// <summary>
        /// the block should be loaded on the PLC.
        /// </summary>
        LoadRelevantModificationOnly = 3,

        /// <summary>
        /// modification of the block code.
        /// </summary>
        CodeModification = 4,

        /// <summary>
        /// modification of the interface of the block.
        /// </summary>
        InterfaceModification = 5,

        /// <summary>
        /// modification of the datstructure of an UDT
        /// </summary>
        StructureModification = 6,

        /// <summary>
        /// modification of the datstructure of an DB
        /// </summary>
        ParameterModification = 7,

        /// <summary>
        /// last compiled time.
        /// </summary>
        LastCompile = 8,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        IE = 9,
        InterfaceHash = 10,
        BlockRidVal = 1 << 10,
        CpuSN = 1 << 11,
        INTERFACE_MODIFIED = 1 << 12,
        LastModified = 1 << 13,
        TimestampInterfaceModified = 1 << 15,
        Symbols = 11,
        CompileTime = 12,
        BlockInterfaceAssignment = 13,
        OriginalBody = 14,
        CodeTimestamp = 15,
        ExternalMessageTimestamp = 16,
        AutoReload = 17,
        Offline = 18,
        Permanent = 19,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BlockCreation = 32769,
        BuildModelChanged = 32770,
        CR = 32771,
        Changed = 32772,
        CodeChange = 32773,
        CodeInterface = 32774,
        CodeLanguage = 32775,
        CodeObject = 32776,
        CompileUnit = 32777,
        ConfigurationModified = 32778,
        Copied = 32779,
        GeneralModified = 32780,
        Idents = 32781,
        InterfaceCodeModifiedTime = 32782,
        InterfaceModify = 32783,
        InterfaceWithoutInvalidationOfSignature = 32784,
        LastCompileTime = 32785,
        LoadRelevantOnly = 32786,
        Loadable = 32787,
        LoadableCompile = 32788,
        LogicChanged = 32789,
        ModelChanged = 32790,
        Name = 32791,
        NameChange = 32792,
        NumberChange = 32793,
        OM = 32794,
        OMSpTypeChange = 32795,
        Parameter = 32796,
        ProgramStructure = 32797,
        RecalcInterfaceMade = 32798,
        RecalcPIPMade = 32799,
        STN = 32800,
        StructureModifiedTimestamp = 32801,
        SubStructureModified = 32802,
        Symbol = 32803,
        Updated = 32804,
        TimestampTypeCodeModified = 32805,
        TimestampTypeInvalid = 32806,
        TimestampTypeLoadRelevantModified = 32807,
        TimestampTypeModified = 32808,
        Modified = 32809,
        // Members the block logic names: aliases of the changes above, and the stamps it sets on its own.
        None = Undef,
        Code = CodeModification,
        Interface = InterfaceModification,
        LoadRelevant = LoadRelevantModification,
        Compile = LastCompile,
        Header = 32810,
        UnknownObject = 32811,
        UnlinkedChanged = 32812,
        RTSAlive = 32813,
        Program = 32814,
        // As the FLD language conversion (020) names it (values after the highest).
        TextLad = 32815,
        CodeModified = CodeModification,
        LoadRelevantModified = LoadRelevantModification,
    }

    /// <summary>
    /// Set of timestamps
    /// </summary>
    [PublicUse]
    [Flags]
    public enum Timestamps : uint
    {
        /// <summary>
        /// none
        /// </summary>
        None = 0,

        /// <summary>
        /// modified
        /// </summary>
        Modified = 0x001,

        /// <summary>
        /// load relevant
        /// </summary>
        LoadRelevant = 0x002,

        /// <summary>
        /// Modification of code
        /// </summary>
        CodeModified = 0x004,

        /// <summary>
        /// Modification of interface
        /// </summary>
        InterfaceModified = 0x008,

        /// <summary>
        /// Modification of parameter
        /// </summary>
        ParameterModified = 0x010,

        /// <summary>
        /// Modification of structure
        /// </summary>
        StructureModified = 0x020,

        /// <summary>
        /// om4ic: modification needed to allow migration of cyclic timestamps of binaries (don't use)
        /// </summary>
        OMSpTypeModified = 0x040,

        /// <summary>
        /// om4ic: modification needed to implement handling of OPN-based addressing
        /// </summary>
        OffsetRelevantModified = 0x080,

        /// <summary>
        /// om4ic: indication whether s7 offsets of symbolic data addresses can be expected to be valid
        /// </summary>
        OffsetsValid = 0x100,

        /// <summary>
        /// om4ic: This bit is used by the PLUS compiler
        /// </summary>
        TempSectionModified = 0x4000,

        /// <summary>
        /// all
        /// </summary>
        All = Modified | LoadRelevant | CodeModified | InterfaceModified |
              ParameterModified | StructureModified | OMSpTypeModified |
              OffsetRelevantModified | OffsetsValid,
        all = All,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AnyValueModified,
        // The storage tests BBIfc for an OMSp type change, which it pushes to the root part (OMSpTypeModified).
        BBIfc = OMSpTypeModified,
        BLOCK_DATA_TIME_STAMP = 514,
        BlockInterface,
        BlockLogic,
        BlockRidConsistent,
        Body,
        BodyStructure,
        CODE_ONLY_PROVIDING_OFFSETS,
        CallPatchTime,
        Change,
        ClassicPlcCompatible,
        Comments,
        Compile,
        CompileChecksum,
        Compiled,
        ConstMemberVersion,
        CreationTimestamp,
        DataSource,
        DebugInfoVersion,
        DeclStructureVersion,
        Declaration,
        DefaultValueVersion,
        EliminatedStructArrayCCheck,
        Error,
        ExternalModified,
        ExternalStructureVersion,
        ExternalTypes,
        FamilyVersion,
        Generated,
        GlReSVTables,
        Header,
        HierarchyAndAttributes,
        INTERFACE = InterfaceModified,
        Implementation = 546,
        Interface = InterfaceModified,
        InterfaceAndHeader = 548,
        InterfaceHash,
        InterfaceHierarchyBuilt,
        InterfaceTimestamp = InterfaceModified,
        InterfaceUpdateDate = 552,
        InterfaceVersion,
        Interface_OffsetTimeStamps,
        // The three the block's time stamps test as bits: the memory layout invalidation has a free bit of its own; the
        // load relevant and loadable changes are the LoadRelevant and Modified stamps they write ("LoadRelevantModified",
        // "Modified"). The members after them keep their numbers.
        InvalidateBaPoMemoryLayout = 0x400,
        Layout = 0x232,
        LoadRelevantModified = LoadRelevant,
        LoadableBinaryCreationDate = 0x234,
        LoadableModified = Modified,
        LocalModificationFlags = 0x236,
        LogicData,
        Make,
        MakeBody,
        MakeBodyS7Plus,
        MakeStructure,
        MakeStructureS7Plus,
        MasterBlockModified,
        MemberModified,
        MemberVersion,
        Meta,
        OPTIMIZED_NUMBER_ASSIGNED_VALUE,
        OfflineGenerated,
        OffsetModified = OffsetRelevantModified,
        Offsets = 580,
        OffsetsModified = OffsetRelevantModified,
        OffsetsUpdated = 582,
        OmspTypeModified = OMSpTypeModified,
        Output = 584,
        PLC_PROGRAM_GLOBAL,
        PlcModified,
        PropertiesLastModified,
        PublicAttributes,
        REBUILD_OFFSETS,
        RECORDSET_LAYOUT,
        RuntimeIdModified,
        Signature,
        StructModified = StructureModified,
        StructureAndOffsets = 594,
        StructureVersion,
        TS_CODE,
        TS_GENERATED,
        TimestampInterface = InterfaceModified,
        TimestampMemberInterfaceData = 599,
        TimestampOffline,
        TimestampOfflineOnline,
        TimestampVersionInterface,
        TitleModified,
        UI,
        Undefined = None,
        // UpdateTimeStamps keeps Unknown as "nothing pending" (the bulk mode collection starts from it and returns on it).
        Unknown = None,
        UnlinkedChanged = 607,
        Unsafe,
        Update,
        Usage,
        ValueVersion,
        Values,
        idxTypeConsistency,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        OfStructureModified = StructureModified,

        // The names the block interface's storage tests as bits when it sets time stamps: a comment
        // change is a code change on a classic PLC and an interface change elsewhere (BBCode,
        // BBInterface); the compile, offset, revision and edit-mask stamps take free bits.
        BBCode = CodeModified,
        BBInterface = InterfaceModified,
        BBCompile = 0x800,
        BBOffsets = 0x1000,
        BBRev = 0x2000,
        EditMask = 0x8000,
        // The block's time stamp a member attribute change sets (passed to the bit tests of
        // UpdateTimeStamps): a bit no other member holds, above the sixteen the members above take.
        Block = 0x10000,
    }

    /// <summary>
    /// A delegated which holds the name and the new value
    /// </summary>
    [PublicUse]
    public delegate void TitleChanged(EventArgs e);

    /// <summary>
    /// Options for generating datablocks for webservers
    /// </summary>
    [PublicUse]
    [Flags]
    public enum WebDBGenerateOptions
    {
        /// <summary>
        /// Used for changing PLC scope
        /// </summary>
        None = 0,

        /// <summary>
        /// Used for changing web server configuration
        /// </summary>
        Override = 0x0001,
    }
}
