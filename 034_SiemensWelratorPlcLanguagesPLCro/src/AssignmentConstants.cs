/*
 * Holds the fixed names and numbers of the assignment view: the attribute ids of the 23 access
 * columns of the input, output and memory grid, command, resource and tooltip keys, area letters,
 * and integer cell state codes grouped by access width (Bit, Byte, Word, Double, LWord). The
 * column ids exist in parallel forms: as string constants, as the IQMColumnNames array and as the
 * IQMColumnIndices and ColumnIdx enums. Their positions must stay in step, so that
 * IQMColumnNames[i] names the column whose enum value is i. The only code that runs here is the
 * two static field initializers.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    [ExcludeFromCodeCoverage]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "The class has many constants.")]
    internal static class AssignmentConstants
    {
        #region Constant Definitions

        /// <summary>
        /// Common prefix of the eight bit column ids; its length, 3, equals BIT_CUTTER, so
        /// "Bit5".Substring(BIT_CUTTER) yields "5".
        /// </summary>
        internal const string IQMBit = "Bit";
        internal const string IQMBit0 = "Bit0";
        internal const string IQMBit1 = "Bit1";
        internal const string IQMBit2 = "Bit2";
        internal const string IQMBit3 = "Bit3";
        internal const string IQMBit4 = "Bit4";
        internal const string IQMBit5 = "Bit5";
        internal const string IQMBit6 = "Bit6";
        internal const string IQMBit7 = "Bit7";
        /// <summary>
        /// After the eight bit ids come the access ids per width: one byte column, two word
        /// columns, four double word columns and eight long word columns, 15 ids in all.
        /// </summary>
        internal const string IQMByteAccess = "ByteAccess";
        internal const string IQMWordAccess1 = "WordAccess1";
        internal const string IQMWordAccess2 = "WordAccess2";
        internal const string IQMDoubleAccess1 = "DoubleAccess1";
        internal const string IQMDoubleAccess2 = "DoubleAccess2";
        internal const string IQMDoubleAccess3 = "DoubleAccess3";
        internal const string IQMDoubleAccess4 = "DoubleAccess4";
        internal const string IQMLWordAccess1 = "LWordAccess1";
        internal const string IQMLWordAccess2 = "LWordAccess2";
        internal const string IQMLWordAccess3 = "LWordAccess3";
        internal const string IQMLWordAccess4 = "LWordAccess4";
        internal const string IQMLWordAccess5 = "LWordAccess5";
        internal const string IQMLWordAccess6 = "LWordAccess6";
        internal const string IQMLWordAccess7 = "LWordAccess7";
        internal const string IQMLWordAccess8 = "LWordAccess8";

        /// <summary>
        /// The ToolTip.* values have the same form as the key "ToolTip.WarningIcon" that
        /// CollectionBase.SetWarningIcon reads from the assignment resource manager.
        /// </summary>
        internal const string s_CrossInfoCommandId = "CrossInfo.ShowCrossInfo";
        /// <summary>
        /// A plain string holding a fully qualified name, so the compiler does not notice when the
        /// named item is renamed or moved to another namespace.
        /// </summary>
        internal const string s_AssignmentResource = "Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView.AssignmentGridResource";
        internal const string s_TagNameLabel = "ToolTip.TagNameLabel";
        internal const string s_StructuredTagNameLabel = "ToolTip.StructuredTagNameLabel";
        internal const string s_NoHardwareMessage = "ToolTip.NoHardware";
        internal const string s_Pointer = "ToolTip.Pointer";
        internal const string s_Retain = "ToolTip.MemoryRetain";
        internal const string s_RetainPart = "ToolTip.MemoryRetainPart";
        internal const string s_SystemFlag = "ToolTip.SystemFlag";
        internal const string s_ClockFlag = "ToolTip.ClockFlag";
        internal const string s_TCRetain = "ToolTip.TCRetain";

        // The area labels of an address text (label, "B", byte number): input and output rows take
        // theirs from the mnemonic, the assignment one when it is ASSIGNMENT.
        internal const string INPUT = "I";
        /// <summary>
        /// OUTPUT and MEMORY share only their letters "Q" and "M" with the IQMAddressRange members
        /// of the same names, not their numeric values.
        /// </summary>
        internal const string OUTPUT = "Q";
        internal const string MEMORY = "M";
        /// <summary>
        /// A second letter pair for input and output, distinct from "I" and "Q"; memory has no
        /// second letter.
        /// </summary>
        internal const string INPUT_TARGET_RANGE_ITEM = "E";
        internal const string OUTPUT_TARGET_RANGE_ITEM = "A";

        /// <summary>
        /// An entry of a target bit mask that maps the bit onto itself (no other access covers it).
        /// </summary>
        internal const int ITENTITY_BIT_MASK = 255;

        /// <summary>
        /// The target range of an assignment list row (IQMStructure.TargetRange).
        /// </summary>
        internal enum OperandArea
        {
            /// <summary>
            /// Undef is 0, so a field of this type that was never assigned reads as Undef.
            /// </summary>
            Undef = 0,
            Input = 1,
            Output = 2,
            Memory = 3
        }

        /// <summary>
        /// The address areas of tags as the tag queries compare them (ITagAddress.Part4), each with
        /// its peripheral area; no value is one of SimaticAddressRange's Input, Output or Memory.
        /// </summary>
        internal enum IQMAddressRange
        {
            /// <summary>
            /// Numbering starts at 1, so default(IQMAddressRange), which is 0, names no range; each
            /// plain area is odd and its peripheral area is the next even value, e.g. Q = 3 and QP
            /// = 4.
            /// </summary>
            I = 1,
            IP = 2,
            Q = 3,
            QP = 4,
            M = 5,
            MP = 6
        }

        /// <summary>
        /// Static initializers run in textual order, so this array must stay above
        /// IQMNumberOfColumns; placed below it, Length would be read on null and the type
        /// initializer would throw. Its order defines the column index: entry 8 is "ByteAccess" and
        /// entry 22 is "LWordAccess8", matching IQMColumnIndices and ColumnIdx.
        /// </summary>
        internal static readonly string[] IQMColumnNames = { IQMBit0, IQMBit1, IQMBit2, IQMBit3,
                                                           IQMBit4, IQMBit5, IQMBit6, IQMBit7, IQMByteAccess, IQMWordAccess1, IQMWordAccess2, IQMDoubleAccess1,
                                                           IQMDoubleAccess2, IQMDoubleAccess3, IQMDoubleAccess4, IQMLWordAccess1, IQMLWordAccess2, IQMLWordAccess3,
                                                           IQMLWordAccess4, IQMLWordAccess5, IQMLWordAccess6, IQMLWordAccess7, IQMLWordAccess8 };

        /// <summary>
        /// Evaluates to 23: 8 bit, 1 byte, 2 word, 4 double word and 8 long word columns.
        /// </summary>
        internal static readonly int IQMNumberOfColumns = IQMColumnNames.Length;

        /// <summary>
        /// Cell state codes of the bit columns. The 500 block has three groups of three (normal,
        /// overlapping, physical not existing), each as pointer, bit, and pointer and bit; the
        /// group adds 0, 3 or 6 and the kind 0, 1 or 2, so OverlappingNormalBit = 500 + 3 + 1 =
        /// 504.
        /// </summary>
        internal static class Bit
        {
            // must be equal as in AssignmentViewCollection.GetIQGridObjects()
            public const int Undef = 0;
            public const int NormalPointer = 500;
            public const int NormalBit = 501;
            public const int NormalPointerAndBit = 502;
            public const int OverlappingNormalPointer = 503;
            public const int OverlappingNormalBit = 504;
            public const int OverlappingNormalPointerAndBit = 505;
            public const int PhysicalNotExistPointer = 506;
            public const int PhysicalNotExistBit = 507;
            public const int PhysicalNotExistPointerAndBit = 508;

            /// <summary>
            /// At 512 and 513 these lie above the 500 to 508 block, so no bit state code collides
            /// with a background code.
            /// </summary>
            public const int ErrorBackground = 512;
            public const int WarningBackground = 513;

            // Selection
            public const int SelectedBit = 50;
            /// <summary>
            /// The selected bit codes run from 66 to 73, except SelectedBit, which sits at 50.
            /// Together with Byte (51), Word (52, 53), Double (54 to 56) and LWord (57 to 59), the
            /// range 50 to 59 holds one selection code for each width and cell part.
            /// </summary>
            public const int SelectedBitPhysicalNotExist = 66;
            public const int SelectedBitOverlapping = 67;
            public const int SelectedPointerPhysicalNotExist = 68;
            public const int SelectedPointerOverlapping = 69;
            public const int SelectedPointerAndBit = 70;
            public const int SelectedPointerAndBitPhysicalNotExist = 71;
            public const int SelectedPointerAndBitOverlapping = 72;
            public const int SelectedPointer = 73;
        }

        /// <summary>
        /// Byte codes: plain access 4, without hardware 600, overlapping 2000. Inside
        /// AssignmentConstants the nested classes Byte and Double hide System.Byte and
        /// System.Double wherever those are named without the keyword or the namespace.
        /// </summary>
        internal static class Byte
        {
            public const int Undef = 0;
            public const int ByteAccess = 4;
            public const int NoHWByteAccess = 600;
            public const int OverlappingByteAccess = 2000;

            public const int SelectedRow = 51;
        }

        /// <summary>
        /// Word states have a head and a foot cell. The first word column uses 5 and 6, and the
        /// second adds 10 (15, 16). The no-hardware forms add 600 and the overlapping forms 3000,
        /// e.g. SecondColumnFootOverlapping = 6 + 10 + 3000 = 3016. NormalHead, NoHWHead and
        /// OverlappingHead repeat the first-column values, so a code alone does not show which name
        /// was used.
        /// </summary>
        internal static class Word
        {
            public const int Undef = 0;
            public const int NormalHead = 5;
            public const int NormalFoot = 6;
            public const int NoHWHead = 605;
            public const int NoHWFoot = 606;
            public const int OverlappingHead = 3005;
            public const int OverlappingFoot = 3006;

            public const int FirstColumnHead = 5;
            public const int FirstColumnFoot = 6;
            public const int SecondColumnHead = 15;
            public const int SecondColumnFoot = 16;
            public const int FirstColumnHeadNoHWWordAccess = 605;
            public const int FirstColumnFootNoHWWordAccess = 606;
            public const int SecondColumnHeadNoHWWordAccess = 615;
            public const int SecondColumnFootNoHWWordAccess = 616;
            public const int FirstColumnHeadOverlapping = 3005;
            public const int FirstColumnFootOverlapping = 3006;
            public const int SecondColumnHeadOverlapping = 3015;
            public const int SecondColumnFootOverlapping = 3016;

            public const int SelectedHeadRow = 52;
            public const int SelectedFootRow = 53;
        }

        /// <summary>
        /// Double word states have head, body and foot cells. Column n (1 to 4) uses n * 100 plus
        /// 0, 1 or 2. No-hardware adds 600, so ThirdColumnBodyNoHWDoubleAccess = 301 + 600 = 901.
        /// Overlapping uses 4000 + (n - 1) * 100 plus the part, so FourthColumnFootOverlapping =
        /// 4000 + 300 + 2 = 4302.
        /// </summary>
        internal static class Double
        {
            public const int Undef = 0;
            public const int FirstColumnHead = 100;
            public const int FirstColumnBody = 101;
            public const int FirstColumnFoot = 102;
            public const int SecondColumnHead = 200;
            public const int SecondColumnBody = 201;
            public const int SecondColumnFoot = 202;
            public const int ThirdColumnHead = 300;
            public const int ThirdColumnBody = 301;
            public const int ThirdColumnFoot = 302;
            public const int FourthColumnHead = 400;
            public const int FourthColumnBody = 401;
            public const int FourthColumnFoot = 402;
            public const int FirstColumnHeadNoHWDoubleAccess = 700;
            public const int FirstColumnBodyNoHWDoubleAccess = 701;
            public const int FirstColumnFootNoHWDoubleAccess = 702;
            public const int SecondColumnHeadNoHWDoubleAccess = 800;
            public const int SecondColumnBodyNoHWDoubleAccess = 801;
            public const int SecondColumnFootNoHWDoubleAccess = 802;
            public const int ThirdColumnHeadNoHWDoubleAccess = 900;
            public const int ThirdColumnBodyNoHWDoubleAccess = 901;
            public const int ThirdColumnFootNoHWDoubleAccess = 902;
            public const int FourthColumnHeadNoHWDoubleAccess = 1000;
            public const int FourthColumnBodyNoHWDoubleAccess = 1001;
            public const int FourthColumnFootNoHWDoubleAccess = 1002;
            public const int FirstColumnHeadOverlapping = 4000;
            public const int FirstColumnBodyOverlapping = 4001;
            public const int FirstColumnFootOverlapping = 4002;
            public const int SecondColumnHeadOverlapping = 4100;
            public const int SecondColumnBodyOverlapping = 4101;
            public const int SecondColumnFootOverlapping = 4102;
            public const int ThirdColumnHeadOverlapping = 4200;
            public const int ThirdColumnBodyOverlapping = 4201;
            public const int ThirdColumnFootOverlapping = 4202;
            public const int FourthColumnHeadOverlapping = 4300;
            public const int FourthColumnBodyOverlapping = 4301;
            public const int FourthColumnFootOverlapping = 4302;

            public const int SelectedHeadRow = 54;
            public const int SelectedBodyRow = 55;
            public const int SelectedFootRow = 56;
        }

        /// <summary>
        /// Long word states have no per-column variants: 110 to 112 for head, body and foot, 710 to
        /// 712 without hardware and 4010 to 4012 when overlapping. Each triple falls between two
        /// Double column blocks (e.g. 4010 between 4002 and 4100), so no code is shared with
        /// Double.
        /// </summary>
        internal static class LWord
        {
            public const int Undef = 0;
            public const int NormalHead = 110;
            public const int NormalBody = 111;
            public const int NormalFoot = 112;
            public const int NoHardwareHead = 710;
            public const int NoHardwareBody = 711;
            public const int NoHardwareFoot = 712;
            public const int OverlappingHead = 4010;
            public const int OverlappingBody = 4011;
            public const int OverlappingFoot = 4012;
            public const int SelectedHead = 57;
            public const int SelectedBody = 58;
            public const int SelectedFoot = 59;
        }

        /// <summary>
        /// Members take 0 to 4 in declaration order, Undef being 0; inserting a member shifts the
        /// values of every member after it.
        /// </summary>
        internal enum GridType
        {
            Undef, IQ, Memory, Timer, Counter
        }

        internal enum IQMColumnIndices
        {
            /// <summary>
            /// Undef (-1) lies below every column index, and Address (100) and Reset (200) lie
            /// above the last one (LWordAccess8 = 22), so none of the three can be taken for a
            /// column. Bit0 = 0 with implicit increments keeps each value equal to its position in
            /// IQMColumnNames.
            /// </summary>
            Undef = -1,
            Bit0 = 0,
            Bit1,
            Bit2,
            Bit3,
            Bit4,
            Bit5,
            Bit6,
            Bit7,
            ByteAccess,
            WordAccess1,
            WordAccess2,
            DoubleAccess1,
            DoubleAccess2,
            DoubleAccess3,
            DoubleAccess4,
            LWordAccess1,
            LWordAccess2,
            LWordAccess3,
            LWordAccess4,
            LWordAccess5,
            LWordAccess6,
            LWordAccess7,
            LWordAccess8,
            Address = 100,
            Reset = 200
        }

        //className to be exact

        internal class Filter
        {
            internal const char Delimiter = ';';
            internal const char OptionalDelimiter = ',';
            internal const char AreaDelocator = '-';
            internal const char ReplacementCharacter = '*';

            /// <summary>
            /// Fully qualified names of the ViewFilterOptions and AssignmentFilterObject types in
            /// this namespace; as plain strings they don't follow a rename or a namespace change of
            /// those classes.
            /// </summary>
            internal const string ViewFilterOptionsType = "Siemens.Welrator.PlcLanguages.PLCrossRef.ViewFilterOptions";
            internal const string AssignmentFilterObjectType = "Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentFilterObject";
        }

        #endregion
        #region Constants of the assignment grid's objects (IQMObject)

        // The attribute ids of the grid's cells, as IQMObject switches on them (the same names as IQMColumnNames).
        internal const string Bit0 = IQMBit0;
        /// <summary>
        /// Each alias is a compile-time copy of its IQM constant, so the grid attribute ids and the
        /// entries of IQMColumnNames always hold the same text.
        /// </summary>
        internal const string Bit1 = IQMBit1;
        internal const string Bit2 = IQMBit2;
        internal const string Bit3 = IQMBit3;
        internal const string Bit4 = IQMBit4;
        internal const string Bit5 = IQMBit5;
        internal const string Bit6 = IQMBit6;
        internal const string Bit7 = IQMBit7;
        internal const string ByteAccess = IQMByteAccess;
        internal const string WordAccess1 = IQMWordAccess1;
        internal const string WordAccess2 = IQMWordAccess2;
        internal const string DoubleAccess1 = IQMDoubleAccess1;
        internal const string DoubleAccess2 = IQMDoubleAccess2;
        internal const string DoubleAccess3 = IQMDoubleAccess3;
        internal const string DoubleAccess4 = IQMDoubleAccess4;
        internal const string LWordAccess1 = IQMLWordAccess1;
        internal const string LWordAccess2 = IQMLWordAccess2;
        internal const string LWordAccess3 = IQMLWordAccess3;
        internal const string LWordAccess4 = IQMLWordAccess4;
        internal const string LWordAccess5 = IQMLWordAccess5;
        internal const string LWordAccess6 = IQMLWordAccess6;
        internal const string LWordAccess7 = IQMLWordAccess7;
        internal const string LWordAccess8 = IQMLWordAccess8;

        /// <summary>
        /// The grid's address column (the selection provider maps the key "ByteNr" to the address).
        /// </summary>
        internal const string ByteNr = "ByteNr";

        /// <summary>
        /// The length of "Bit": the bit number of a bit cell's id ("Bit0" to "Bit7") follows it.
        /// </summary>
        internal const int BIT_CUTTER = 3;

        /// <summary>
        /// The rows of IQMStructure.TargetWidthMask (new int[8, 2]): one access per row.
        /// </summary>
        internal const int TargetWidthHeader = 8;

        /// <summary>
        /// The column of a TargetWidthMask row holding the start byte of the access (IQFactory reads column 0 so).
        /// </summary>
        internal const int WidthColumn = 0;

        /// <summary>
        /// The column of a TargetWidthMask row holding the access width code (an OperandWidth value; 0 ends the rows).
        /// </summary>
        internal const int DataTypeColumn = 1;

        /// <summary>
        /// The planes of IQMStructure.TargetBitMask: the first and the second bit mask (IQFactory tests [0, 0, bit]
        /// and [1, 0, bit]).
        /// </summary>
        internal const int TARGET_BIT_MASK = 0;
        /// <summary>
        /// With TARGET_BIT_MASK these index the first dimension of the mask, which therefore needs
        /// at least two planes.
        /// </summary>
        internal const int TARGET_BIT_MASK_ONE = 1;

        /// <summary>
        /// Byte alignment of word accesses (2) and of double word accesses (4), as IQFactory tests the start bytes.
        /// </summary>
        internal const int DOUBLE_WORD = 2;
        internal const int QUARD_WORD = 4;

        /// <summary>
        /// The width code of a long word access in TargetWidthMask (OperandWidth.LWord).
        /// </summary>
        internal const int LWORD_NR = 8;

        /// <summary>
        /// The indices of the grid's access columns, in the order of IQMColumnNames; WordAccess is the first word
        /// column (WordAccess1), DWordAccess the double word columns.
        /// </summary>
        internal enum ColumnIdx
        {
            /// <summary>
            /// Same values as the first 23 members of IQMColumnIndices, partly under other names:
            /// WordAccess = 9 matches WordAccess1, and DWordAccess1 = 11 matches DoubleAccess1.
            /// ColumnIdx has no Undef, Address or Reset.
            /// </summary>
            Bit0 = 0,
            Bit1,
            Bit2,
            Bit3,
            Bit4,
            Bit5,
            Bit6,
            Bit7,
            ByteAccess,
            WordAccess,
            WordAccess2,
            DWordAccess1,
            DWordAccess2,
            DWordAccess3,
            DWordAccess4,
            LWordAccess1,
            LWordAccess2,
            LWordAccess3,
            LWordAccess4,
            LWordAccess5,
            LWordAccess6,
            LWordAccess7,
            LWordAccess8,
        }

        #endregion
    }
}
