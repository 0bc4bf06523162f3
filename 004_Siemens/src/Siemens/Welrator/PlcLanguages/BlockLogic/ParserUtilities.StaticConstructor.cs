using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;

using Siemens.Automation.Basics.Services;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.GeneralServices;
using Siemens.Welrator.Lang.Model;
using EnumWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
using EnumAccuWidth = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Brivobex_parn;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed partial class ParserUtilities : DlcBase, IParserUtilitiesInternal, IParserUtilities, IMnemonicSettingProvider, IOperandSupport
    {
        /// <summary>
        /// WholePart and FracPart are parallel to ToMs. Index n names the unit whose size in ms is
        /// ToMs[n].
        /// </summary>
        private static readonly string[] WholePart = { "Days", "Hours", "Minutes", "Seconds", "Milleseconds" };
        private static readonly string[] FracPart = { "DFrac", "HFrac", "MFrac", "SFrac", "MSFrac" };
        /// <summary>
        /// LWholePart and LFracPart are parallel to ToNs, which has two more entries for
        /// microseconds and nanoseconds.
        /// </summary>
        private static readonly string[] LWholePart = { "Days", "Hours", "Minutes", "Seconds", "Milleseconds", "Microseconds", "Nanoseconds" };
        private static readonly string[] LFracPart = { "DFrac", "HFrac", "MFrac", "SFrac", "MSFrac", "USFrac", "NSFrac" };
        private static readonly int[] ToMs = { 86400000, 3600000, 60000, 1000, 1 };
        private static readonly long[] ToNs = { 86400000000000L, 3600000000000L, 60000000000L, 1000000000L, 1000000L, 1000L, 1L };
        /// <summary>
        /// Index 0 is unused so that month 1..12 can index directly. February allows 29, so a
        /// leap-year check has to come from somewhere else.
        /// </summary>
        internal static readonly int[] monthdays = { 0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        /// <summary>
        /// Dateicodierung des Projektes, aus dem die Bausteine importiert werden
        /// </summary>
        public static Encoding ProjectEncoding { get; private set; }
= Encoding.Default;

        // Repeats Section2AccessKind built from ParserUtilities.cs, which its only caller GetParameterAccessKind
        // indexes by Section (four entries: undefined, read, write, read and write); this copy has eight
        // entries by accu index.
#if SECTION2ACCESSKIND_OF_PARSERUTILITIES_5
        // Map accu index to read access / write acces
        private static readonly CrossRefAccessKind[] Section2AccessKind =
        {
            CrossRefAccessKind.CrossRefRead,
            CrossRefAccessKind.CrossRefWrite,
            CrossRefAccessKind.CrossRefReadAndWrite,
            CrossRefAccessKind.CrossRefReadOrWrite,
            CrossRefAccessKind.CrossRefRead,
            CrossRefAccessKind.CrossRefRead,
            CrossRefAccessKind.CrossRefReadAndWrite,
            CrossRefAccessKind.CrossRefRead
        };
#endif

        #region logic table infrastructure for range and width calculation

        // map ParserOperandRange to BitPointer
        private static readonly uint[] Range2BitPtr =
        {
            0, //              ParserOperandRange.DUMMY
            0x80000000, //     ParserOperandRange.BIT
            0x81000000, //     ParserOperandRange.BYTE
            0x82000000, //     ParserOperandRange.WORD
            0x83000000, //     ParserOperandRange.DWORD
            0x84000000, //     ParserOperandRange.PDWORD
            0x85000000, //     ParserOperandRange.DT
            0x86000000, //     ParserOperandRange.TOD
            0x87000000, //     ParserOperandRange.Date
            0, 0, 0, 0, 0, 0, 0, /* 7 substitutes */
            0, 0, 0, 0, 0, 0, 0, /* 7 substitutes */
            0, 0, 0, 0, 0, 0, 0, 0, 0,
        };

        #endregion logic table


        /// <summary>
        /// Sorted in place in the static constructor, so the order written here does not matter.
        /// </summary>
        private static readonly string[] structuringKeyword =
        {
            "BY","CALL",  "CASE",  "DO",  "ELSE",  "ELSIF",  "END_FOR",  "END_IF",  "END_WHILE",  "FOR",  "GOTO",  "IF",  "REPEAT",  "THEN",  "UNTIL",  "TO",  "WHILE",  "OF"
        };

        /// <summary>
        /// Also cloned in the static constructor before it is sorted, so
        /// s_mnemonicChangeGermanKeyword keeps this written order.
        /// </summary>
        private static readonly string[] partialGermanKeyword =
        {
            "ACCU1", "ACCU2", "AR1", "AR2", "B", "D", "E", "EB", "ED", "EW", "A", "AB", "AD", "AW", "W",
            "DB", "DI", "DIX","DBX", "DIB", "DBB", "DIW", "DBW", "DID", "DBD", 
            "M", "MB", "MW", "MD", "LB", "LW", "LD", "PEB", "PEW", "PED", "PAB", "PAW", "PAD",
            "T", "Z", "DBLG", "DILG", "DBNO", "DINO", "STW", "OS", "OV", "BIE", "UO",
        };

        private static readonly string[] partialInternationalKeyword =
        {
            "ACCU1", "ACCU2", "AR1", "AR2", "B", "D", "I", "IB", "ID", "IW",
            "Q", "QB", "QD", "QW", "W",
            "DB", "DI", "DIX", "DBX", "DIB", "DBB", "DIW", "DBW", "DID", "DBD", 
            "M", "MB", "MW", "MD", "LB", "LW", "LD",
            "PIB", "PIW", "PID", "PQB", "PQW", "PQD",
            "T", "C", "DBLG", "DILG", "DBNO", "DINO", "STW", "OS", "OV", "BR", "UO",
        };

        /// <summary>
        /// Index-aligned with InternationalChangeKeyword: entry n in one list is the same keyword
        /// in the other mnemonic. The order also matters, because ChangeMnemonicKeyword stops at
        /// the first match. Longer names such as DIX, DIB, DIW and DID come before DI, and the
        /// one-letter areas come last.
        /// </summary>
        private static readonly string[] GermanChangeKeyword =
        {
            "AR1", "AR2", "ACCU1", "ACCU2",
            "DILG", "DBNO", "DINO",
            "DIX", "DIB", "DIW", "DID", "DI", 
            "BIE",
            "A", "E", "Z"
        };

        /// <summary>
        /// Must keep the same length and order as GermanChangeKeyword.
        /// </summary>
        private static readonly string[] InternationalChangeKeyword =
        {
            "AR1", "AR2", "ACCU1", "ACCU2",
            "DILG", "DBNO", "DINO",
            "DIX", "DIB", "DIW", "DID", "DI", 
            "BR",
            "Q", "I", "C"
        };

        /// <summary>
        /// alle bekannten Standardfunktionen
        /// </summary>
        private static readonly String[] standardFunctions =
        {
            "BLKMOV",
            "STRCAT",
            "STRCPY"
        };

        /// <summary>
        /// alle KEywords
        /// </summary>
        private static readonly String[] s_InterfaceDataType =
        {
            "VOID",
            "BOOL",
            "BYTE",
            "CHAR",
            "WORD",
            "INT",
            "DWORD",
            "DINT",
            "REAL",
            "DATE",
            "TIME_OF_DAY",
            "TIME",
            "S5TIME",
            "DATE_AND_TIME",
            "STRUCT",
            "STRING",
            "POINTER",
            "ANY",
            "BLOCK_FB",
            "BLOCK_FC",
            "BLOCK_DB",
            "BLOCK_SDB",
            "COUNTER",
            "TIMER"
        };

        /**
         * Konstruktor...
         */
        static ParserUtilities()
        {
            // identify non-identifier keywords
            s_rx_TypeBlockNr = new TypeBlockAbs_Num();
            s_rx_CodeblockTypeNum = new CodeBlockAbs_Num();
            s_rx_WordNum = new Word_Num();
            s_rx_GermanRangeBit = new GermanRangeBit_Byte_Bit();
            s_rx_InternationalRangeBit = new InternationalRangeBit_Byte_Bit();
            s_rx_DoubleQuote = new DoubleQuote();
            s_rx_UnderLine = new UnderLine();
            s_rx_DecUnderline = new DecUnderLine();
            s_rx_Dollar = new Dollar_Char();
            s_rx_WDollar = new Dollar_WChar();
            s_rx_TitleString = new Title_String();
            s_rx_HexPrefix = new HexType_SixteenHash();
            s_rx_OctalHash = new OctalHash();
            s_rx_NumDotNum = new UDec1_dot_UDec2();
            s_rx_LTime = new LTime_Sign_Days_Hours_Minutes_Seconds_Milliseconds();
            s_rx_Time = new S5Time_Sign_Days_Hours_Minutes_Seconds_Milliseconds();
            s_rx_Date = new Date_Year_Month_Day();
            s_rx_Tod = new Tod_Hour_Minute_Second_Millisecond();
            s_rx_Dt = new DT_Year_Month_Day__Hour_Minute_Second_Millisecond();
            s_rx_DLt = new DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_Nanosecond();
            s_rx_Ident = new IdentString();
            s_rx_Path = new PathString();
            s_rx_SkzOrIdent = new SkzOrIdentString();
            s_rx_GermanAnyPointer = new GermanAnyPointer_Const();
            s_rx_IntAnyPointer = new InternationalAnyPointer_Const();
            s_rx_GermanAbsOperand = new GermanAbsOperand();
            s_rx_InternationalAbsOperand = new InternationalAbsOperand();
            s_rx_SignedDec_dotdot_signedDec = new signedDec_dotdot_signedDec();
            s_rx_signedDec_dotdot = new signedDec_dotdot();
            s_rx_Real_Const = new Real_Const();
            s_rx_ArOffsetConst = new ArOffset_Const();
            s_rx_GermanToken = new GermanToken();
            s_rx_IntToken = new InternationalToken();
            s_rx_InterfaceTypeRegex = new InterfaceDataType();

            // Created here rather than at the declaration because it is filled at the end of this
            // constructor.
            s_AllowedTypesForOperations = new PEDictionary<ParserOperandClass, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[]>();
            
            // Forbidden Keywords for Label
            s_ForbiddenLables = new string[]
                {
                    "NAMESPACE",
                    "END_NAMESPACE",
                    "ORGANIZATION_BLOCK",
                    "END_ORGANIZATION_BLOCK",
                    "DATA_BLOCK",
                    "END_DATA_BLOCK",
                    "FUNCTION",
                    "END_FUNCTION",
                    "FUNCTION_BLOCK",
                    "END_FUNCTION_BLOCK",
                    "SYSTEM_FUNCTION",
                    "END_SYSTEM_FUNCTION",
                    "SYSTEM_FUNCTION_BLOCK",
                    "END_SYSTEM_FUNCTION_BLOCK",
                    "TYPE",
                    "END_TYPE",
                    "BEGIN",
                    "VAR_INPUT",
                    "VAR_OUTPUT",
                    "VAR_IN_OUT",
                    "VAR_TEMP",
                    "VAR",
                    "END_VAR",
                    "TITLE",
                    "NETWORK",
                    "AUTHOR",
                    "VERSION",
                    "FAMILY",                  
                };

            // Creating a Parser here forces that type's static initialization before the lists
            // below are built. The instance itself is discarded.
            new Parser(Mnemonic.German, true); // Provoke initialization of Parser class

            // Sorted right after construction, so the order written here does not matter. The two
            // "???" entries are kept as they stand.
            s_reservedWord = new List<string>(new[]
                {
                    "NAMESPACE",
                    "END_NAMESPACE",
                    "DB",
                    "FB",
                    "FC",
                    "FUNCTION_BLOCK",
                    "END_FUNCTION_BLOCK",
                    "DATA_BLOCK",
                    "END_DATA_BLOCK",
                    "ORGANIZATION_BLOCK",
                    "END_ORGANIZATION_BLOCK",
                    "FUNCTION",
                    "END_FUNCTION",
                    "BEGIN",
                    "VAR_INPUT",
                    "VAR_OUTPUT",
                    "VAR_IN_OUT",
                    "VAR_TEMP",
                    "VAR",
                    "END_VAR",
                    "TITLE",
                    "CODE_VERSION1",
                    "KNOW_HOW_PROTECTED",
                    "AUTHOR",
                    "FAMILY",
                    "NAME",
                    "VERSION", 
                    "READ_ONLY", 
                    "UNLINKED", 
                    "NETWORK",
                    "VOID",
                    "BOOL",
                    "BYTE",
                    "CHAR",
                    "WORD",
                    "INT",
                    "DWORD",
                    "DINT",
                    "REAL",
                    "DATE",
                    "TIME_OF_DAY",
                    "TIME",
                    "S5TIME",
                    "???",
                    "DATE_AND_TIME",
                    "???",
                    "ARRAY",
                    "STRUCT",
                    "END_STRUCT",
                    "STRING",
                    "POINTER",
                    "MULTI_FB",
                    "ANY",
                    "BLOCK_FB",
                    "BLOCK_FC",
                    "BLOCK_DB",
                    "BLOCK_SDB",
                    "MULTI_SFB",
                    "COUNTER",
                    "TIMER", 
                    "OB",
                    "UDT", 
                    "BLOCK_SFB",
                    "BLOCK_SFC",
                    "BLOCK_VAT",
                });

            // "NAMESPACE", "END_NAMESPACE": KUP_219251
            s_reservedWord.Sort();

            // Each call fetches the operator list for one mnemonic. These lists are then edited in
            // place below.
            germanLanguageOperator = new PEList<String>(AwlTables.GetInstance(Mnemonic.German).OperatorString());
            internLanguageOperator = new PEList<String>(AwlTables.GetInstance(Mnemonic.International).OperatorString());
            // special handling for accu specifier
            germanLanguageOperator.Remove("D");
            // "D" and "I" are removed because here they act as accu specifiers, not as operators.
            germanLanguageOperator.Remove("I");
            internLanguageOperator.Remove("D");
            internLanguageOperator.Remove("I");

            // Compare operators with a type suffix (I, D, R) are added to both mnemonics alike.
            string[] additionalOperator =
                {
                    "==I", "<=I", "<I", "<>I", ">=I", ">I",
                    "==D", "<=D", "<D", "<>D", ">=D", ">D",
                    "==R", "<=R", "<R", "<>R", ">=R", ">R"
                };
            germanLanguageOperator.AddRange(additionalOperator);
            internLanguageOperator.AddRange(additionalOperator);
            // Removes an empty entry, if there is one, so an empty token never matches as an
            // operator.
            germanLanguageOperator.Remove("");
            internLanguageOperator.Remove("");
            // Sorted only after all additions and removals, so the final lists are in order.
            germanLanguageOperator.Sort();
            internLanguageOperator.Sort();
            Array.Sort(structuringKeyword);
            // The clones must be taken before the Array.Sort calls below, so the change lists keep
            // their written order.
            s_mnemonicChangeGermanKeyword = partialGermanKeyword.Clone() as string[];
            s_mnemonicChangeInternationalKeyword = partialInternationalKeyword.Clone() as string[];
            Array.Sort(partialGermanKeyword);
            Array.Sort(partialInternationalKeyword);
            Array.Sort(standardFunctions);
            Array.Sort(s_InterfaceDataType);

            // faster access to group members at all token evaluations 
            s_ixWhitespace = s_rx_GermanToken.GroupNumberFromName("Whitespace");
            // Group numbers are looked up once here so token evaluation does not have to resolve
            // group names each time. All of them are taken from the German token regex.
            s_ixIdentifier = s_rx_GermanToken.GroupNumberFromName("Identifier");
            s_ixSkz = s_rx_GermanToken.GroupNumberFromName("SKZ");
            s_ixConstant = s_rx_GermanToken.GroupNumberFromName("Constant");
            s_ixCommentBlock = s_rx_GermanToken.GroupNumberFromName("CommentBlock");
            s_ixLineComment = s_rx_GermanToken.GroupNumberFromName("LineComment");
            s_ixAbsoluteOperand = s_rx_GermanToken.GroupNumberFromName("AbsoluteOperand");
            s_ixOperator = s_rx_GermanToken.GroupNumberFromName("Operation");
            s_ixLabelTarget = s_rx_GermanToken.GroupNumberFromName("LabelTarget");
            s_ixModifier = s_rx_GermanToken.GroupNumberFromName("Modifier");
            s_ixSliceModifier = s_rx_GermanToken.GroupNumberFromName("SliceModifier");

            // allowed types for operations
            s_AllowedTypesForOperations.Add(ParserOperandClass.BIT, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { TypeClass.BOOL });
            // DIG accepts the 8-, 16- and 32-bit elementary types as well as the system, hardware
            // and event types listed here.
            s_AllowedTypesForOperations.Add(ParserOperandClass.DIG, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[]
                {
                    TypeClass.BYTE,
                    TypeClass.USINT,
                    TypeClass.SINT,
                    TypeClass.CHAR,
                    TypeClass.WORD,
                    TypeClass.INT,
                    TypeClass.UINT,
                    TypeClass.S5TIME,
                    TypeClass.DATE,
                    TypeClass.DWORD,
                    TypeClass.REAL,
                    TypeClass.DINT,
                    TypeClass.UDINT,
                    TypeClass.TIME,
                    TypeClass.TIME_OF_DAY,
                    TypeClass.WCHAR,
                    TypeClass.DB_ANY,
                    TypeClass.DB_DYN,
                    TypeClass.DB_WWW,
                    TypeClass.HW_ANY,
                    TypeClass.HW_DEVICE,
                    TypeClass.HW_DPMASTER,
                    TypeClass.HW_IO,
                    TypeClass.HW_DPSLAVE,
                    TypeClass.HW_IOSYSTEM,
                    TypeClass.HW_SUBMODULE,
                    TypeClass.HW_MODULE,
                    TypeClass.HW_INTERFACE,
                    TypeClass.HW_IEPORT,
                    TypeClass.HW_HSC,
                    TypeClass.HW_PWM,
                    TypeClass.HW_PTO,
                    TypeClass.EVENT_ANY,
                    TypeClass.EVENT_ATT,
                    TypeClass.EVENT_HWINT,
                    TypeClass.OB_ANY,
                    TypeClass.OB_DELAY,
                    TypeClass.OB_TOD,
                    TypeClass.OB_CYCLIC,
                    TypeClass.OB_ATT,
                    TypeClass.OB_PCYCLE,
                    TypeClass.OB_HWINT,
                    TypeClass.OB_DIAG,
                    TypeClass.OB_TIMEERROR,
                    TypeClass.OB_STARTUP,
                    TypeClass.PORT,
                    TypeClass.RTM,
                    TypeClass.PIP,
                    TypeClass.CONN_ANY,
                    TypeClass.CONN_PRG,
                    TypeClass.CONN_OUC,
                    TypeClass.CONN_R_ID,
                    TypeClass.AOM_IDENT,
                    TypeClass.AOM_LINK,
                    TypeClass.AOM_AID,
                    TypeClass.HW_NR,
                    TypeClass.OB_IPO,
                    TypeClass.OB_SERVO,
                });
            s_AllowedTypesForOperations.Add(ParserOperandClass.TIM, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { TypeClass.TIMER });
            s_AllowedTypesForOperations.Add(ParserOperandClass.COUNT, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { TypeClass.COUNTER });
            // SBLOCK accepts only the system block types, which are also included in CBLOCK.
            s_AllowedTypesForOperations.Add(ParserOperandClass.CBLOCK, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[]
                {
                    TypeClass.BLOCK_FB,
                    TypeClass.BLOCK_FC,
                    TypeClass.CBLOCK_SFB,
                    TypeClass.CBLOCK_SFC
                });
            s_AllowedTypesForOperations.Add(ParserOperandClass.DBLOCK, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[]
                {
                    TypeClass.BLOCK_DB,
                    TypeClass.DB_ANY,
                    TypeClass.DB_DYN,
                    TypeClass.DB_WWW
                });
            s_AllowedTypesForOperations.Add(ParserOperandClass.SBLOCK, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] 
                {
                    TypeClass.CBLOCK_SFB,
                    TypeClass.CBLOCK_SFC
                });
        }

        /// <summary>
        /// Converts milliseconds to the packed S5 time word: a time base in the bits above the
        /// digits (shifted by MONTHMAX) and three 4-bit digits. Only 0 and 10..9990000 ms are
        /// accepted; 1..9 ms and anything above 9990000 ms set success to false and return 0. A
        /// value that needs rounding still returns a coding, but success is false.
        /// </summary>
        private static int MilleSec2S5Time(uint time_ms, out bool success)
        {
            //zerlegung
            uint s5_time_ms_m = 0;
            ushort s5_time_msw = 0;

            success = true;
            // Divides by 10 first, so the finest unit is 10 ms. success is false if the 1 ms digit
            // was not zero.
            if (time_ms <= 9990000 && time_ms >= 10)
            {
                success = (time_ms % 10) == 0; time_ms /= 10;
                // Each pass moves to the next coarser time base (i = 0..3) until the value fits in
                // three digits. For example, 1500 ms becomes 150 at i = 0, and 12340 ms becomes
                // 1234, then 123 at i = 1 with the 4 dropped.
                for (ushort i = 0; i <= 3; i++)
                {
                    if (time_ms <= 999)
                    {
                        // Splits the value into ones, tens and hundreds. For 150: x_1 = 0, x_10 =
                        // 50, x_100 = 100, and x_100 / 100 = 1.
                        ushort x_1 = (ushort)(time_ms % 10);
                        ushort x_10 = (ushort)((time_ms - x_1) % 100);
                        ushort x_100 = (ushort)(time_ms - x_10 - x_1);
                        x_10 /= S5_TIME_MIN;
                        x_100 /= 100;

                        s5_time_msw = (ushort)(((i << MONTHMAX) | (x_100 << 8)) | (x_10 << 4)
                                               | x_1);

                        break;
                    }
                    else
                    {
                        // Once success is false it stays false. A later even digit does not clear
                        // an earlier nonzero digit that was dropped.
                        if (success) success = (time_ms % 10) == 0;
                        time_ms /= 10;
                    }
                }
                s5_time_ms_m = s5_time_msw;
            }
            else if (time_ms == 0)
            {
                s5_time_ms_m = 0;
                success = true;
            }
            else
                success = false;
            // Returns the low 16 bits as a signed value, so a coding with the top bit set comes
            // out negative.
            return ((short)s5_time_ms_m);
        }

        // private methods ============================================================================

        private static string ReplaceDollars(Match m)
        {
            string s = null;
            // The Char group must not be empty, because its first character selects the escape.
            char c = m.Groups["Char"].Value[0];
            switch (c)
            {
                case 'L':
                case 'l':
                    // s starts as null; += on a null string behaves like assigning the right-hand
                    // side.
                    s += "\n";
                    break;
                case 'P':
                case 'p':
                    s += "\f";
                    break;
                case 'R':
                case 'r':
                    s += "\r";
                    break;
                case 'N':
                case 'n':
                    // $N expands to two characters, CR LF.
                    s = "\r\n";
                    break;
                case 'T':
                case 't':
                    s = "\t";
                    break;
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                case 'a':
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                case 'f':
                    // One or two hex digits give a byte decoded through ProjectEncoding. Longer
                    // groups are read as a 16-bit UTF-16 code unit instead.
                    if (m.Groups["Char"].Value.Length <= 2)
                    {
                        byte b = (byte)(byte.Parse(m.Groups["Char"].Value, NumberStyles.AllowHexSpecifier));
                        char[] charAsHexValue = ProjectEncoding.GetChars(new byte[] { b });
                        s += charAsHexValue[0].ToString();
                        byte[] mappedBack = new byte[1];
                        int mappedBackCount = ProjectEncoding.GetBytes(charAsHexValue, 0, 1, mappedBack, 0);
                        
                        // The byte must survive a round trip through ProjectEncoding. If it has no
                        // character of its own in that encoding, InvalidCharException is thrown.
                        if (mappedBack[0] != b)
                            throw new InvalidCharException(m.Groups["Char"].Value);
                    }
                    else
                    {
                        s += (char)ushort.Parse(m.Groups["Char"].Value, NumberStyles.AllowHexSpecifier);
                    }
                    break;
                default:
                    // Any other character stands for itself, for example $$ gives $ and $' gives
                    // '.
                    s = m.Groups["Char"].Value;
                    break;
            }
            return (s);
        }

        // converts escape sequence $$ in { $ } braces,
        private static string EliminateDollars(Match m)
        {
            string s = m.Groups["Char"].Value;
            return (s);
        }

        private static OperandRange GetRangeGerman(string germanRangeString)
        {
            // The argument must be non-empty, because its first character is read without a length
            // check.
            switch (germanRangeString[0])
            {
                case 'P':
                case 'p':
                    // A single "P" gives P. "PE" gives PIB and "PA" gives PQB; any other second
                    // letter gives DUMMY.
                    if (germanRangeString.Length > 1)
                    {
                        if (germanRangeString[1] == 'E' || germanRangeString[1] == 'e')
                            return OperandRange.PIB;
                        else if (germanRangeString[1] == 'A' || germanRangeString[1] == 'a')
                            return OperandRange.PQB;

                        else
                            return OperandRange.DUMMY;
                    }
                    else
                        return OperandRange.P;

                case 'E':
                case 'e':
                    return OperandRange.I;
                case 'A':
                case 'a':
                    return OperandRange.Q;
                case 'M':
                case 'm':
                    return OperandRange.M;
                case 'D':
                case 'd':
                    // A single "D" gives DUMMY. "DB" gives DB, and any other second character
                    // gives DI.
                    if (germanRangeString.Length > 1)
                    {
                        if (germanRangeString[1] == 'B' || germanRangeString[1] == 'b')
                            return OperandRange.DB;
                        else
                            return OperandRange.DI;
                    }
                    else
                        return OperandRange.DUMMY;
                case 'L':
                case 'l':
                    return OperandRange.L;
            }
            return OperandRange.DUMMY;
        }

        private static OperandRange GetRangeInternational(string internationalRangeString)
        {
            switch (internationalRangeString[0])
            {
                case 'P':
                case 'p':
                    if (internationalRangeString.Length > 1)
                    {
                        if (internationalRangeString[1] == 'I' || internationalRangeString[1] == 'i')
                            return OperandRange.PIB;
                        else if (internationalRangeString[1] == 'Q' || internationalRangeString[1] == 'q')
                            return OperandRange.PQB;
                        else
                            return OperandRange.DUMMY;
                    }
                    else
                        return OperandRange.P;

                case 'I':
                case 'i':
                    return OperandRange.I;
                case 'Q':
                case 'q':
                    return OperandRange.Q;
                case 'M':
                case 'm':
                    return OperandRange.M;
                case 'D':
                case 'd':
                    if (internationalRangeString.Length > 1)
                    {
                        if (internationalRangeString[1] == 'B' || internationalRangeString[1] == 'b')
                            return OperandRange.DB;
                        else
                            return OperandRange.DI;
                    }
                    else
                        return OperandRange.DUMMY;
                case 'L':
                case 'l':
                    return OperandRange.L;
            }
            return OperandRange.DUMMY;
        }

        internal static String ChangeMnemonicKeyword(Mnemonic toMnemonic, string input)
        {
            // The default direction is German to international; the lists are swapped below when
            // converting to German.
            var currentItems = GermanChangeKeyword;
            var newItems = InternationalChangeKeyword;
            if (toMnemonic == Mnemonic.German)
            {
                currentItems = InternationalChangeKeyword;
                newItems = GermanChangeKeyword;
                //PR307348 Skip keyword change due to conflict between Mnemonic and Syntax: German /translation: BIE / interAwl: BR
                if (input.Contains("BIE"))
                    return input;
            }
            // Matching is by substring, and only the first list entry found in input is replaced
            // (all of its occurrences); then the method returns. That is why the list order
            // decides, for example, that "DIX" wins over "DI".
            for (int index = 0; index < currentItems.Length; index++)
            {
                if (input.Contains(currentItems[index]))
                {
                    // Entries that are spelled the same in both mnemonics stop the search without
                    // changing input.
                    if (currentItems[index] != newItems[index])
                        input = input.Replace(currentItems[index], newItems[index]);
                    return input;
                }
            }
            return input;
        }

        protected override void Attach()
        {
            InitializeCurrentMnemonic();
        }

        /// <summary>
        /// width is accepted to satisfy the interface but is not passed on to the coding.
        /// </summary>
        uint IParserUtilities.GetBitPointerCoding(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth width,
            ushort byteNumber, ushort bitNumber)
        {
            return GetBitPointerCoding(range, byteNumber, bitNumber);
        }

        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange IParserUtilities.GetRange(char input)
        {
            return GetRange(input, CurrentMnemonic);
        }

        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange IParserUtilities.GetRange(string input, Mnemonic mnemonic)
        {
            // The interface wrappers check for null here before calling the static
            // implementations.
            if (input == null)
                throw new ArgumentNullException("input");

            return GetRange(input, mnemonic);
        }

        bool IParserUtilities.HasDoubleQuotes(string pattern)
        {
            if (pattern == null)
                throw new ArgumentNullException("pattern");

            return HasDoubleQuotes(pattern);
        }

        bool IParserUtilities.IsAbsoluteOperand(Mnemonic currentMnemonic, string absOperandString)
        {
            if (absOperandString == null)
                throw new ArgumentNullException("absOperandString");

            return IsAbsoluteOperand(currentMnemonic, absOperandString);
        }

        bool IParserUtilities.IsStep7PlusIdent(string ident)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");

            return IsStep7PlusIdent(ident);
        }

        private static readonly String[] s_ForbiddenLables;

		/// <summary>
		/// Stringlist containing German and International Keywords
		/// </summary>
		private static readonly List<string> s_reservedWord;

		/// <summary>
		/// list of all operations, can be used to check, whether an operation is valid 
		/// </summary>
		private static readonly PEList<String> germanLanguageOperator;
		private static readonly PEList<String> internLanguageOperator;

        // Allowed types for operations
        private static readonly PEDictionary<ParserOperandClass, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[]> s_AllowedTypesForOperations;

		/// <summary>
		/// Copies of the partial keyword lists in their written order, taken before those lists
		/// were sorted.
		/// </summary>
		private static readonly string[] s_mnemonicChangeGermanKeyword;
		private static readonly string[] s_mnemonicChangeInternationalKeyword;
    }
}
