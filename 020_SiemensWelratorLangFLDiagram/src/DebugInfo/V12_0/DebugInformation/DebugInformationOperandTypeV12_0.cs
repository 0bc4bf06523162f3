/*
 * Numbers the operand data types used by the V12_0 debug information, from elementary types
 * through block, hardware, event, OB, connection and alarm kinds. Every member has an explicit
 * value, so declaration order does not affect the numbers, and inserting or moving a member leaves
 * the other codes unchanged. The values come in groups with unassigned gaps between them, so
 * casting an arbitrary integer to this type can yield an unnamed value.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
  [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
  [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
  [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
  internal enum DebugInformationOperandTypeV12_0
  {
    /// <summary>
    /// Void is the zero value, so a default-initialized field of this type reads as Void.
    /// </summary>
    Void = 0,
    Bool = 1,
    Byte = 2,
    Char = 3,
    Word = 4,
    Int = 5,
    DWord = 6,
    DInt = 7,
    Real = 8,
    Date = 9,
    Time_Of_Day = 10,
    Time = 11,
    S5Time = 12,
    S5Count = 13,
    Date_And_Time = 14,

    /// <summary>
    /// The value 15 has no member, so Enum.IsDefined returns false for it.
    /// </summary>
    Array = 16,
    Struct = 17,
    Endstruct = 18,
    String = 19,
    Pointer = 20,
    Multi_FB = 21,
    Any = 22,
    Block_FB = 23,
    Block_FC = 24,
    Block_DB = 25,
    Block_SDB = 26,
    Multi_SFB = 27,
    Counter = 28,
    Timer = 29,
    IEC_Counter = 30,
    IEC_Timer = 31,
    Block_SFB = 32,
    Block_SFC = 33,
    Block_CB = 34,
    Block_SCB = 35,
    Block_OB = 36,
    Block_UDT = 37,
    Offset = 38,
    Block_SDT = 39,
    Block_MTH = 41,
    Multi_FBT = 42,
    /// <summary>
    /// Parameter (47) is declared before BBool (40), but because the values are explicit this order
    /// has no effect on them, and 43 to 46 stay unassigned.
    /// </summary>
    Parameter = 47,
    BBool = 40,

    LReal = 48,
    ULInt = 49,
    LInt = 50,
    LWord = 51,
    USInt = 52,
    UInt = 53,
    UDInt = 54,
    SInt = 55,
    Bcd8 = 56,
    Bcd16 = 57,
    Bcd32 = 58,
    Bcd64 = 59,
    ARef = 60,
    WChar = 61,
    WString = 62,
    Variant = 63,

    LTime = 64,
    LTOD = 65,
    LDT = 66,
    DTL = 67,

    IEC_LTimer = 68,
    IEC_SCounter = 69,
    IEC_DCounter = 70,
    IEC_LCounter = 71,
    IEC_UCounter = 72,
    IEC_USCounter = 73,
    IEC_UDCounter = 74,
    IEC_ULCounter = 75,

    // reserved 76-78
    INSTANCE = 79,

    /// <summary>
    /// No member uses the values 80 to 95.
    /// </summary>
    Remote = 96,

    ErrorStruct = 97,

    NRef = 98,
    VRef = 99,
    FBTRef = 100,
    CRef = 101,
    VAREF = 102,

    ArrayDBHeader = 103,
    GeneralDBHeader = 104,
    DBHeader = 105,
    Bounds = 106,
    ArrayBounds = 107,

    RefToOne = 113,
    RefToTwo = 114,
    RefToThree = 115,

    RefToOneArray = 116,
    RefToTwoArray = 117,
    RefToThreeArray = 118,

    AOM_IDENT = 128,
    EVENT_ANY = 129,
    EVENT_ATT = 130,
    FOLDER = 131,
    AOM_AID = 132,
    AOM_LINK = 133,
    EVENT_HWINT = 134,
    EVENT_SWINT = 135,
    TYPE_ID = 136,

    HW_ANY = 144,
    HW_IOSYSTEM = 145,
    HW_DPMASTER = 146,
    HW_DEVICE = 147,
    HW_DPSLAVE = 148,
    HW_IO = 149,
    HW_MODULE = 150,
    HW_SUBMODULE = 151,
    HW_HSC = 152,
    HW_PWM = 153,
    HW_PTO = 154,
    HW_INTERFACE = 155,
    HW_IEPORT = 156,

    OB_ANY = 160,
    OB_DELAY = 161,
    OB_TOD = 162,
    OB_CYCLIC = 163,
    OB_ATT = 164,

    CONN_ANY = 168,
    CONN_PRG = 169,
    CONN_OUC = 170,
    CONN_R_ID = 171,

    HW_NR = 172,
    PORT = 173,
    RTM = 174,
    PIP = 175,

    C_Alarm = 176,
    C_Alarm_s = 177,
    C_Alarm_8 = 178,
    C_Alarm_8p = 179,
    C_Alarm_t = 180,
    C_Ar_send = 181,
    C_Notify = 182,
    C_Notify_8p = 183,

    C_Alarm_SD = 191,
    OB_PCYCLE = 192,
    OB_HWINT = 193,
    OB_COMM = 194,
    OB_DIAG = 195,
    OB_TIMEERROR = 196,
    OB_STARTUP = 197,

    OPC_UA_LocalizedTextEncodingMask = 200,
    OPC_UA_ByteStringActualLength = 201,
    OPC_UA_Enumeration = 202,
    OPC_UA_EUInformationUnitId = 203,
    OPC_UA_UnionSwitchField = 204,
    OPC_UA_StructureFieldsMask = 205,
    OPC_UA_OptionSet = 206,

    DB_ANY = 208,
    DB_WWW = 209,
    DB_DYN = 210,

    Para = 253,

    Label = 254,

    /// <summary>
    /// Undef uses 255, the largest value a byte can hold.
    /// </summary>
    Undef = 255,

    /// <summary>
    /// NotChosen is the only member above 255, so unlike all the others it does not fit in a single
    /// byte.
    /// </summary>
    NotChosen = 256,
  }
}
