using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using Siemens.Automation.Basics.Collections.Generic;

using Siemens.Automation.DomainModel;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Common;
using Siemens.Welrator.PlcLanguages.LanguageConstants;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Welrator.Lang.MC7plus.IncompleteBlocks;

using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic {
  /// <summary>
  /// Parser implementation.
  /// </summary>
  /// <remarks>Implements <see cref="T:Siemens.Simatic.PlcLanguages.BlockLogic.IParserUtilities"/>Implements <see cref="T:Siemens.Simatic.PlcLanguages.BlockEditorFrame.IOperandSupport"/>Implements <see cref="T:Siemens.Simatic.Lang.CodeGenClassic.DOLInternal.IParserUtilitiesInternal"/></remarks>
  public sealed partial class ParserUtilities : DlcBase, IParserUtilitiesInternal, IParserUtilities, IMnemonicSettingProvider, IOperandSupport {
    private Parser m_InitValueParser;

    internal static void SetProjectEncoding(Encoding encoding) {
      ProjectEncoding = encoding;
    }

    #region General Helper functions for Parser
    /// <summary>
    /// Bool is counted as signed here together with the signed integer types; the unsigned integer
    /// and bit-string types return false.
    /// </summary>
    internal static bool IsSignedType(TypeClass type) {
      switch (type) {
        case TypeClass.Bool:
        case TypeClass.Int:
        case TypeClass.DInt:
        case TypeClass.LInt:
        case TypeClass.SInt:
          return true;
        default:
          return false;
      }
    }

    internal static bool IsAlarmType(TypeClass type) {
      return OperandTypeUtilites.IsAlarm(type);
    }

    /// <summary>
    /// Time, date and character types get ForceExactType so that CastToExpectedHWType never
    /// replaces them with a hardware type; all other types get FormatFlags.Null.
    /// </summary>
    internal static FormatFlags SetTypeQualifier(TypeClass type) {
      FormatFlags flags = FormatFlags.Null;
      switch (type) {
        case TypeClass.Date:
        case TypeClass.TimeOfDay:
        case TypeClass.Time:
        case TypeClass.S5Time:
        case TypeClass.DATETIME:
        case TypeClass.WChar:
        case TypeClass.WString:
        case TypeClass.LTime:
        case TypeClass.LTOD:
        case TypeClass.LDT:
        case TypeClass.DTL:
          flags = FormatFlags.ForceExactType;
          break;
        default:
          break;
      }
      return flags;
    }

    /// <summary>
    /// Returns null when the operation is not a known mnemonic, otherwise the union of the allowed
    /// types for every operand class flag set for that operation, without duplicates. Classes
    /// mapped to null in s_AllowedTypesForOperations add nothing.
    /// </summary>
    internal static TypeClass[] TypesForAwlOperation(string operation, Mnemonic mnemonic) {
      if (AwlTables.GetInstance(mnemonic).MnemonicToEnum(operation) == AwlOperator.Undef) {
        return null;
      }
      ParserOperandClass operandClass = Parser.GetOperandset(operation, mnemonic).OperandSet;
      List<TypeClass> pooledTypes = new List<TypeClass>();
      // Each enum value is tested as a flag against the operand set, so values that are combined
      // flags are matched as well.
      foreach (ParserOperandClass parserOperandClass in (ParserOperandClass[])Enum.GetValues(typeof(ParserOperandClass))) {
        TypeClass[] typesOfOperand;
        if ((operandClass & parserOperandClass) != ParserOperandClass.Null && s_AllowedTypesForOperations.TryGetValue(parserOperandClass, out typesOfOperand) && typesOfOperand != null) {
          foreach (TypeClass type in typesOfOperand) {
            if (!pooledTypes.Contains(type)) {
              pooledTypes.Add(type);
            }
          }
        }
      }
      AwlOperator normalizedOperation = AwlTables.GetInstance(mnemonic).MnemonicToEnum(operation);
      // OPN is also allowed on DB_ANY and DB_DYN operands beyond what its operand classes give.
      if (normalizedOperation == AwlOperator.OPN) {
        if (!pooledTypes.Contains(TypeClass.DB_ANY)) {
          pooledTypes.Add(TypeClass.DB_ANY);
        }
        if (!pooledTypes.Contains(TypeClass.DB_DYN)) {
          pooledTypes.Add(TypeClass.DB_DYN);
        }
      }
      // This range test relies on the comparison operators from EQ_I to LE_R being declared next
      // to each other in AwlOperator; reordering that enum changes which operations receive
      // AnyComparable.
      if (normalizedOperation >= AwlOperator.EQ_I && normalizedOperation <= AwlOperator.LE_R && !pooledTypes.Contains(TypeClass.AnyComparable)) {
        pooledTypes.Add(TypeClass.AnyComparable);
      }
      return pooledTypes.ToArray();
    }

    /// <summary>
    /// Order must follow the numeric values of Section: index 0 undefined, 1 read, 2 write, 3 read
    /// and write.
    /// </summary>
    static readonly CrossRefAccessKind[] Section2AccessKind = new CrossRefAccessKind[]{
      CrossRefAccessKind.NOA_UNDEFINED,
      CrossRefAccessKind.NOA_READ,
      CrossRefAccessKind.NOA_WRITE,
      CrossRefAccessKind.NOA_READWRITE
    };
    /// <summary>
    /// the cross reference access kind to be deffered from a local data stack section (Input, ... Stat, ...)
    /// </summary>
    internal static CrossRefAccessKind GetParameterAccessKind(Section assignedToSection) {
      // The cast indexes a four-entry table, so the numeric value of the section must be between 0
      // and 3; other values throw IndexOutOfRangeException.
      return Section2AccessKind[(int)assignedToSection];
    }
    #endregion
    #region General syntax error from TokenBase

    /// <summary>
    /// Builds the text shown in a syntax error for a token and returns the UId the error belongs
    /// to. The result is never null; token kinds not handled below give an empty string.
    /// </summary>
    internal static string GetErrorStringFromToken(TokenBase token, IIdentManager identManager, IUIdProvider uidProvider, out int errorUId, Mnemonic mnemonic) {
      string result = null;
      TokenBase futureToken = token;
      switch (token.TokenNodeType) {
        case XmlTokenNodeType.WordToken:
        case XmlTokenNodeType.StringToken:
          result = token.Value;
          futureToken = token;
          break;
        case XmlTokenNodeType.LargePeTokenNode:
          result = StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(identManager.Get(token.RefNumber));
          futureToken = token;
          break;
        case XmlTokenNodeType.InstanceTokenNode:
          // For an instance token, the inner element's RefNumber is taken as a 1-based index into
          // the block parameter list, and the error is tied to that inner element rather than to
          // the instance token.
          if (token.InnerElements != null && token.InnerElements.Length > 0 && token.RefNumber > 0) {
            IBlockInterfaceInfo blockInterfaceInfo = identManager.Get(token.RefNumber) as IBlockInterfaceInfo;
            if (blockInterfaceInfo != null) {
              result = blockInterfaceInfo.BlockParameterInfos[token.InnerElements[0].RefNumber - 1].Name;
              futureToken = token.InnerElements[0];
            }
          }
          break;
        case XmlTokenNodeType.NameOfConstantToken:
        case XmlTokenNodeType.TypeOfBlockToken:
          result = token.Value;
          futureToken = token;
          break;
        default: break;
      }
      // A token without a UId gets a new one here so that errorUId is not zero; this writes back
      // into the token, so later calls return the same UId.
      if (futureToken.UId == 0 && uidProvider != null) {
        futureToken.UId = uidProvider.GetUId();
      }
      errorUId = futureToken.UId;
      if (result == null) {
        result = "";
      }
      return result;
    }
    #endregion

    #region Regex and Pattern for Parser ANTLR Begin
    // Repeats Range2BitPtr built from ParserUtilities.StaticConstructor.cs (nothing reads either; that copy maps
    // ParserOperandRange to bit-pointer codes, this one range positions to bit numbers 0..7).
#if RANGE2BITPTR_OF_PARSERUTILITIES
    /// <summary>
    /// Maps 16 range positions onto bit numbers 0 to 7, repeating once, so positions 8 to 15 give
    /// the same bit numbers as 0 to 7.
    /// </summary>
    private static readonly uint[] Range2BitPtr = {
                                           0,
                                           1,
                                           2,
                                           3,
                                           4,
                                           5,
                                           6,
                                           7,
                                           0,
                                           1,
                                           2,
                                           3,
                                           4,
                                           5,
                                           6,
                                           7 };
#endif

    /// <summary>
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="BlType">Gets the block type</param>
    /// <param name="TknNum">Gets the Tokennumber corresponding to the BlockTypeNum</param>
    /// <param name="Num">Gets the Block Number</param>
    /// <returns>A value indicating weather a successful parse of the input string occured</returns>
    public static bool ParseBlockTypeNum(string pattern, out BlockClass BlType, out int TknNum, out ushort Num) {
      if (pattern == null) {
        throw new ArgumentNullException("pattern");
      }
      bool ret_value = false;
      Match m = s_rx_TypeBlockNr.Match(pattern);
      BlType = BlockClass.Undef;
      Num = 0;
      TknNum = -1;
      if (m.Success == true) {
        switch (m.Groups["TypeBlockAbs"].Value.ToUpperInvariant()) {
          case "UDT":
            BlType = BlockClass.Undef;
            TknNum = 103;
            break;
          case "FB":
            BlType = BlockClass.Fb;
            TknNum = 118;
            break;
          case "SFB":
            BlType = BlockClass.Sfb;
            TknNum = 121;
            break;
          default:
            break;
        }
        ret_value = UInt16.TryParse(m.Groups["Num"].Value, out Num);
      }
      return ret_value;
    }

    /// <summary>
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="BlType">Gets the block type</param>
    /// <param name="TknNum">Gets the Tokennumber corresponding to the BlockTypeNum</param>
    /// <param name="Num">Gets the Block Number</param>
    /// <returns>A value indicating weather a successful parse of the input string occured</returns>
    public static bool ParseCodeblockTypeNum(string pattern, out BlockClass BlType, out int TknNum, out ushort Num) {
      if (pattern == null) {
        throw new ArgumentNullException("pattern");
      }
      bool ret_value = false;
      Match m = s_rx_CodeblockTypeNum.Match(pattern);
      BlType = BlockClass.Undef;
      Num = 0;
      TknNum = -1;
      if (m.Success == true) {
        switch (m.Groups["CodeBlockAbs"].Value.ToUpperInvariant()) {
          case "FB":
            BlType = BlockClass.Fb;
            TknNum = 118;
            break;
          case "SFB":
            BlType = BlockClass.Sfb;
            TknNum = 121;
            break;
          case "FC":
            BlType = BlockClass.Fc;
            TknNum = 119;
            break;
          case "SFC":
            BlType = BlockClass.Sfc;
            TknNum = 122;
            break;
          case "OB":
            BlType = BlockClass.Ob;
            TknNum = 120;
            break;
          default:
            break;
        }
        ret_value = UInt16.TryParse(m.Groups["Num"].Value, out Num);
      }
      return ret_value;
    }

    /// <summary>
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="Ident">Gets the Identification value</param>
    /// <param name="Num">Gets the number</param>
    /// <param name="yy_error">Reports wrong numeric values</param>
    /// <returns>A value indicating weather a successful parse of the input string occured</returns>
    public static bool ParseIdentNum(string pattern, out string Ident, out ushort Num, yy_lol.yy_err_ptr yy_error) {
      if (pattern == null) {
        throw new ArgumentNullException("pattern");
      }
      bool result = false;
      Ident = null;
      Num = 0;
      Match m = s_rx_WordNum.Match(pattern);
      if (m.Success == true) {
        Ident = m.Groups["Word"].Value;
        result = UInt16.TryParse(m.Groups["Num"].Value, out Num);
        if (yy_error != null && !result) {
          yy_error.yy_err_report(4302, Array.Empty<object>());
        }
      }
      return (result && m.Success);
    }

    /// <summary>
    /// Check if the string contains occurrence of double quotes.
    /// </summary>
    /// <param name="pattern">Pattern / String.</param>
    /// <returns>True if the pattern has occurrence of double quotes.</returns>
    public static bool HasDoubleQuotes(string pattern) {
      if (pattern == null) {
        throw new ArgumentNullException("pattern");
      }
      return s_rx_DoubleQuote.IsMatch(pattern);
    }

    /// <summary>
    /// Removes Double Quotes from a string, before analysing a string.
    /// </summary>
    /// <param name="pattern">Pattern / String.</param>
    /// <returns>The string without double quotes.</returns>
    public static string TitleString(string pattern) {
      if (pattern == null) {
        throw new ArgumentNullException("pattern");
      }
      // When the pattern does not match, the group value is empty, so the result is an empty
      // string rather than null.
      string ret_value = s_rx_TitleString.Match(pattern).Groups["String"].Value;
      return ret_value.Trim();
    }

    #endregion // Regex and Pattern for Parser ANTLR End

    #region Check Numerical Value
    /// <summary>
    /// Checks whether the string is a numerical constant with a base prefix (16#, 2#, 8#, 10#).
    /// </summary>
    public static bool IsNumericalConstantWithBase(string valueString) {
      if (valueString == null) {
        throw new ArgumentNullException("valueString");
      }
      // The prefix test is case-sensitive and ordinal in meaning but culture-sensitive in call; a
      // base other than 2, 8, 10 or 16 returns false.
      return valueString.StartsWith("16#") || valueString.StartsWith("2#") || valueString.StartsWith("8#") || valueString.StartsWith("10#");
    }

    /// <summary>
    /// Returns the inclusive value range of an integer or bit-string type. maxValue is unsigned so
    /// that ULInt and LWord can reach UInt64.MaxValue. Any other type throws ParserException, so
    /// callers must pass only the types listed here.
    /// </summary>
    internal static void GetValueBorders(TypeClass type, out ulong maxValue, out long minValue) {
      switch (type) {
        case TypeClass.SInt:
          maxValue = 127;
          minValue = -128;
          return;
        case TypeClass.Int:
          maxValue = 32767;
          minValue = -32768;
          return;
        case TypeClass.DInt:
          maxValue = 2147483647;
          minValue = -2147483648;
          return;
        case TypeClass.LInt:
          maxValue = 9223372036854775807;
          minValue = Int64.MinValue;
          return;
        case TypeClass.Byte:
          maxValue = 255;
          minValue = 0;
          return;
        case TypeClass.Word:
          maxValue = 65535;
          minValue = 0;
          return;
        case TypeClass.DWord:
          maxValue = 4294967295;
          minValue = 0;
          return;
        case TypeClass.USInt:
          maxValue = 255;
          minValue = 0;
          return;
        case TypeClass.UInt:
          maxValue = 65535;
          minValue = 0;
          return;
        case TypeClass.UDInt:
          maxValue = 4294967295;
          minValue = 0;
          return;
        case TypeClass.ULInt:
        case TypeClass.LWord:
          maxValue = UInt64.MaxValue;
          minValue = 0;
          return;
        default:
          throw new ParserException("Type not handled.");
      }
    }

    /// <summary>
    /// Packs the payload of a byte-coded string constant into one unsigned value sized for the base
    /// type of destTypeHW. Returns false when the array is null, shorter than three bytes or its
    /// length byte does not match the target width. destValue and operandWidth are always assigned,
    /// even on failure.
    /// </summary>
    internal static bool CastStringToExpectedType(byte[] s7String, out ulong destValue, out OperandWidth operandWidth, TypeClass destTypeHW) {
      TypeClass baseType = HWOperandTypeMapping.HWTypeToBaseType(destTypeHW);
      destValue = 0;
      operandWidth = OperandWidth.None;
      int byteCount = 0;
      switch (baseType) {
        case TypeClass.Byte:
        case TypeClass.Char:
        case TypeClass.USInt:
        case TypeClass.SInt:
          byteCount = 1;
          operandWidth = OperandWidth.Byte;
          break;
        case TypeClass.Word:
        case TypeClass.Int:
        case TypeClass.UInt:
          byteCount = 2;
          operandWidth = OperandWidth.Word;
          break;
        case TypeClass.DWord:
        case TypeClass.DInt:
        case TypeClass.UDInt:
          byteCount = 4;
          operandWidth = OperandWidth.DWord;
          break;
        case TypeClass.ULInt:
        case TypeClass.LInt:
        case TypeClass.LWord:
          byteCount = 8;
          operandWidth = OperandWidth.LWord;
          break;
        default:
          break;
      }
      // A WChar target takes exactly six bytes and builds its value from bytes 4 and 5 only,
      // big-endian; e.g. bytes 4..5 = 0x00,0x41 give destValue 0x41 with width Word. This branch
      // runs before the general length check, so it never looks at byte 1.
      if (baseType == TypeClass.WChar && s7String != null && s7String.Length == 6) {
        for (int index = 4; index < s7String.Length; index++) {
          destValue = destValue << 8;
          destValue = destValue | s7String[index];
          operandWidth = OperandWidth.Word;
        }
        return true;
      }
      // The length check applies to the whole array while byte 1 must equal the width in bytes;
      // e.g. a Word target needs s7String[1] == 2. Types not listed above leave byteCount at 0, so
      // only arrays whose byte 1 is 0 pass.
      if (s7String == null || s7String.Length < 3 || s7String[1] != byteCount) {
        return false;
      }
      // A WChar array of any length other than six reaches this point, so arrays shorter than six
      // are rejected here while longer ones fall through to the general loop.
      if (baseType == TypeClass.WChar && s7String.Length < 6) {
        return false;
      }
      // Every byte from index 2 on is shifted in, most significant first; e.g. for a DWord target,
      // bytes 2..5 = 0x12,0x34,0x56,0x78 give 0x12345678. More than eight payload bytes shift the
      // earliest ones out of the 64-bit value.
      for (int index = 2; index < s7String.Length; index++) {
        destValue = destValue << 8;
        destValue = destValue | s7String[index];
      }
      return true;
    }

    /// <summary>
    /// Keeps the base type of destTypeHW only when srcValue fits its unsigned width, otherwise
    /// returns srcType unchanged. The check is unsigned for signed types too; e.g. 200 with an SInt
    /// target yields SInt although 200 exceeds 127.
    /// </summary>
    internal static TypeClass SetToExpectedType(ulong srcValue, TypeClass srcType, TypeClass destTypeHW) {
      TypeClass baseType = HWOperandTypeMapping.HWTypeToBaseType(destTypeHW);
      switch (baseType) {
        case TypeClass.Byte:
        case TypeClass.USInt:
        case TypeClass.SInt:
          return srcValue > Byte.MaxValue ? srcType : baseType;
        case TypeClass.Word:
        case TypeClass.Int:
        case TypeClass.UInt:
          return srcValue > UInt16.MaxValue ? srcType : baseType;
        case TypeClass.DWord:
        case TypeClass.DInt:
        case TypeClass.UDInt:
          return srcValue > UInt32.MaxValue ? srcType : baseType;
        case TypeClass.ULInt:
        case TypeClass.LInt:
        case TypeClass.LWord:
          // Any 64-bit value fits, so the 64-bit types always take the base type.
          return baseType;
        default:
          return srcType;
      }
    }

    /// <summary>
    /// Moves srcType to the hardware type only when srcType is the base type of expectedType and no
    /// rule below keeps it. ForceExactType, set by SetTypeQualifier, and the Any, Pointer and Aref
    /// types always keep the source type.
    /// </summary>
    internal static TypeClass CastToExpectedHWType(TypeClass srcType, FormatFlags formatFlags, TypeClass expectedType) {
      if (srcType == expectedType) {
        return srcType;
      }
      if ((formatFlags & FormatFlags.ForceExactType) != 0) {
        return srcType;
      }
      if (srcType == TypeClass.Any || srcType == TypeClass.Pointer || srcType == TypeClass.Aref) {
        return srcType;
      }
      if (srcType == HWOperandTypeMapping.HWTypeToBaseType(expectedType)) {
        return expectedType;
      }
      return srcType;
    }

    // structuringKeyword and s_reservedWord repeat the lists built from ParserUtilities.StaticConstructor.cs, whose static
    // constructor fills and sorts them for the BinarySearch calls in ParserUtilities.MnemonicStrings.cs (these copies hold
    // other keywords: the AwlKeywords block headers and footers, and the function and type names).
#if KEYWORD_LISTS_OF_PARSERUTILITIES
    private static readonly string[] structuringKeyword = {
      AwlKeywords.FUNCTION_BLOCK_HEADER,
      AwlKeywords.FUNCTION_BLOCK_FOOTER,
      AwlKeywords.FUNCTION_HEADER,
      AwlKeywords.FUNCTION_FOOTER,
      AwlKeywords.ORGANIZATION_BLOCK_HEADER,
      AwlKeywords.ORGANIZATION_BLOCK_FOOTER,
      AwlKeywords.DATA_BLOCK_HEADER,
      AwlKeywords.DATA_BLOCK_FOOTER,
    };

    private static readonly List<string> s_reservedWord = new List<string> {
      "ABS",
      "ACOS",
      "ADD",
      "ANY",
      "ARRAY",
      "ASIN",
      "ATAN",
      "BCD",
      "BCD_TO_DWORD",
      "BCD_TO_INT",
      "BCD_TO_REAL",
      "BCD_TO_SINT",
      "BCD_TO_WORD",
      "BEGIN",
      "BLKMOV",
      "BLOCK_DB",
      "BLOCK_FB",
      "BLOCK_SFB",
      "BLOCK_FC",
      "BLOCK_SFC",
      "BLOCK_OB",
      "BLOCK_SDB",
      "BLOCK_UDT",
      "BLOCK_VAT",
      "BOOL",
      "BY",
      "BYTE",
      "BYTE_TO_BOOL",
      "BYTE_TO_CHAR",
      "BYTE_TO_DWORD",
      "BYTE_TO_WORD",
      "C_",
      "CALCULATE",
      "CASE",
      "CHAR",
      "CHAR_TO_BYTE",
      "CHAR_TO_STRING",
      "CLEAR",
      "CMP",
      "CONST",
      "CONTINUE",
      "COS",
      "COUNTER",
      "COUNT_ATTRIBUTE",
      "COUNT_IEC_LIMIT",
      "CTD",
      "CTU",
      "CTUD",
      "DATA_BLOCK",
      "DATE",
      "DATE_AND_TIME",
      "DATE_TIME_TO_DATE",
      "DATE_TIME_TO_DAY_OF_WEEK",
      "DATE_TIME_TO_DTL",
      "DATE_TIME_TO_LDT",
      "DATE_TIME_TO_LTOD",
      "DATE_TIME_TO_S5TIME",
      "DATE_TIME_TO_TOD",
      "DATE_TIME_TO_YEAR",
      "DATE_TO_DATE_TIME",
      "DATE_TO_DI",
      "DATE_TO_DINT",
      "DATE_TO_INT",
      "DI",
      "DINT",
      "DINT_TO_BCD",
      "DINT_TO_BOOL",
      "DINT_TO_BYTE",
      "DINT_TO_CHAR",
      "DINT_TO_DATE",
      "DINT_TO_DATE_TIME",
      "DINT_TO_DI",
      "DINT_TO_DT",
      "DINT_TO_DWORD",
      "DINT_TO_DWORD_BY_BIT",
      "DINT_TO_ESTRING",
      "DINT_TO_INT",
      "DINT_TO_LREAL",
      "DINT_TO_LTIME",
      "DINT_TO_REAL",
      "DINT_TO_SINT",
      "DINT_TO_STRING",
      "DINT_TO_TIME",
      "DINT_TO_TIME_OF_DAY",
      "DINT_TO_UDINT",
      "DINT_TO_UINT",
      "DINT_TO_USINT",
      "DINT_TO_WCHAR",
      "DINT_TO_WORD",
      "DINT_TO_WORD_BY_BIT",
      "DI_TO_CHAR",
      "DI_TO_DINT",
      "DI_TO_LTIME",
      "DI_TO_REAL",
      "DI_TO_STRING",
      "DIV",
      "DO",
      "DT",
      "DTL",
      "DTL_TO_DATE_TIME",
      "DTL_TO_YEAR",
      "DWORD",
      "DWORD_TO_BOOL",
      "DWORD_TO_BYTE",
      "DWORD_TO_DINT",
      "DWORD_TO_HW_ANY",
      "DWORD_TO_HW_BLOCK",
      "DWORD_TO_HW_DEVICE",
      "DWORD_TO_HW_IO",
      "DWORD_TO_UDINT",
      "DWORD_TO_WORD",
      "ELSE",
      "END",
      "END_BLOCK",
      "END_BLOCK_DB",
      "END_BLOCK_FB",
      "END_BLOCK_SFB",
      "END_BLOCK_FC",
      "END_BLOCK_SFC",
      "END_BLOCK_OB",
      "END_BLOCK_SDB",
      "END_BLOCK_UDT",
      "END_BLOCK_VAT",
      "END_CASE",
      "END_CONST",
      "END_DATA_BLOCK",
      "END_FOR",
      "END_FUNCTION",
      "END_FUNCTION_BLOCK",
      "END_IF",
      "END_INTERFACE",
      "END_LABEL",
      "END_ORGANIZATION_BLOCK",
      "END_REPEAT",
      "END_STRUCT",
      "END_TYPE",
      "END_VAR",
      "END_WHILE",
      "ERROR_INFO",
      "ESTRING",
      "ESTRING_TO_DINT",
      "ESTRING_TO_DT",
      "ESTRING_TO_INT",
      "ESTRING_TO_LREAL",
      "ESTRING_TO_LTIME",
      "ESTRING_TO_REAL",
      "ESTRING_TO_TIME",
      "ESTRING_TO_UDINT",
      "ESTRING_TO_UINT",
      "EXIT",
      "EXP",
      "EXPT",
      "FALSE",
      "FIND",
      "FOR",
      "FUNCTION",
      "FUNCTION_BLOCK",
      "GLOBAL_DB",
      "GOTO",
      "HW_ANY",
      "HW_DEVICE",
      "HW_IO",
      "IEC",
      "IEC_COUNTER",
      "IEC_TIMER",
      "IF",
      "IN",
      "INDEX",
      "INITIAL_RIGID",
      "INOUT",
      "INPUT",
      "INT",
      "INT_TO_BCD",
      "INT_TO_BOOL",
      "INT_TO_BYTE",
      "INT_TO_CHAR",
      "INT_TO_INT",
      "INT_TO_DATE",
      "INT_TO_DINT",
      "INT_TO_DWORD",
      "INT_TO_DWORD_BY_BIT",
      "INT_TO_ESTRING",
      "INT_TO_REAL",
      "INT_TO_SINT",
      "INT_TO_UDINT",
      "INT_TO_USINT",
      "INT_TO_WCHAR",
      "INT_TO_WORD",
      "INT_TO_WORD_BY_BIT",
      "INTERFACE",
      "LABEL",
      "LDT",
      "LDT_TO_DATE_TIME",
      "LDT_TO_DTL",
      "LDT_TO_LTOD",
      "LDT_TO_YEAR",
      "LI",
      "LI_TO_LTIME",
      "LINT",
      "LInt",
      "LIMIT",
      "LN",
      "LOG",
      "LREAL",
      "LREAL_TO_BOOL",
      "LREAL_TO_BYTE",
      "LREAL_TO_CHAR",
      "LREAL_TO_DINT",
      "LREAL_TO_DWORD",
      "LREAL_TO_DWORD_BY_BIT",
      "LREAL_TO_ESTRING",
      "LREAL_TO_INT",
      "LREAL_TO_LINT",
      "LREAL_TO_LWORD",
      "LREAL_TO_REAL",
      "LREAL_TO_SINT",
      "LREAL_TO_STRING",
      "LREAL_TO_TIME",
      "LREAL_TO_TIME_OF_DAY",
      "LREAL_TO_UDINT",
      "LREAL_TO_UINT",
      "LREAL_TO_ULINT",
      "LREAL_TO_USINT",
      "LREAL_TO_WCHAR",
      "LREAL_TO_WORD",
      "LSH",
      "LT",
      "LTIME",
      "LTIME_TO_DI",
      "LTOD",
      "LTOD_TO_DATE_AND_TIME",
      "LTOD_TO_TIME",
      "LWORD",
      "LWORD_TO_BOOL",
      "LWORD_TO_BYTE",
      "LWORD_TO_LINT",
      "LWORD_TO_UDINT",
      "LWORD_TO_UDINT_LOW",
      "LWORD_TO_UINT",
      "LWORD_TO_ULINT",
      "LWORD_TO_USINT",
      "LWORD_TO_WORD",
      "MOD",
      "MOVE",
      "MUL",
      "MUX",
      "NE",
      "NEG",
      "NIL",
      "NOP",
      "NORM_X",
      "NOT",
      "OB_DATE",
      "OB_MDL_ADDR",
      "OB_MDL_ID",
      "OB_MDL_MLFB",
      "OB_MDL_NAME",
      "OB_MDL_VERSION",
      "OB_PERIOD_EXE",
      "OB_PERIOD_OFFSET",
      "OB_PERIOD_PRIORITY",
      "OB_PRIORITY",
      "OB_RACK_NO",
      "OB_RACK_NUMBER",
      "OB_SDB_USER_INFO",
      "OB_SLOT_NO",
      "OB_SLOT_NUMBER",
      "OB_SUBNET_TYPE",
      "OB_TIME",
      "OF",
      "OK",
      "OR",
      "ORGANIZATION_BLOCK",
      "OUT",
      "P",
      "P_TRIG",
      "PARAMETER",
      "PBLOCK_DB",
      "PBLOCK_FB",
      "PBLOCK_FC",
      "PBLOCK_SFB",
      "PBLOCK_SFC",
      "PBLOCK_SDB",
      "PBLOCK_UDT",
      "POINTER",
      "POP",
      "PORT",
      "R",
      "R_TRIG",
      "RCV_CFB",
      "RCV_RED",
      "REAL",
      "REAL_TO_BOOL",
      "REAL_TO_BYTE",
      "REAL_TO_CHAR",
      "REAL_TO_DINT",
      "REAL_TO_DWORD",
      "REAL_TO_DWORD_BY_BIT",
      "REAL_TO_ESTRING",
      "REAL_TO_INT",
      "REAL_TO_LREAL",
      "REAL_TO_LREAL",
      "REAL_TO_REAL",
      "REAL_TO_SINT",
      "REAL_TO_STRING",
      "REAL_TO_TIME",
      "REAL_TO_TIME_OF_DAY",
      "REAL_TO_UDINT",
      "REAL_TO_UINT",
      "REAL_TO_USINT",
      "REAL_TO_WCHAR",
      "REAL_TO_WORD",
      "REF",
      "REPEAT",
      "RET_VAL",
      "RETURN",
      "ROL",
      "ROR",
      "ROUND",
      "RUNTIME",
      "S_CD",
      "S_PEXT",
      "S_PEXT_DL",
      "S5TIME",
      "S5TIME_TO_DURATION",
      "S5TIME_TO_TIME",
      "SCALE_X",
      "SEND_CFB",
      "SEND_RED",
      "SET",
      "SFBT_ID",
      "SFBT_MODE",
      "SHR",
      "SHL",
      "SIN",
      "SINT",
      "SINT_TO_BCD",
      "SINT_TO_BOOL",
      "SINT_TO_BYTE",
      "SINT_TO_CHAR",
      "SINT_TO_INT",
      "SINT_TO_DINT",
      "SINT_TO_DWORD",
      "SINT_TO_DWORD_BY_BIT",
      "SINT_TO_REAL",
      "SINT_TO_SINT",
      "SINT_TO_LINT",
      "SINT_TO_LWORD",
      "SINT_TO_LWORD_HIGH",
      "SINT_TO_STRING",
      "SINT_TO_UDINT",
      "SINT_TO_UINT",
      "SINT_TO_USINT",
      "SINT_TO_WORD",
      "SINT_TO_WORD_BY_BIT",
      "SQR",
      "SQRT",
      "STATIC",
      "STRING",
      "STRING_TO_CHAR",
      "STRING_TO_INT",
      "STRING_TO_DINT",
      "STRING_TO_REAL",
      "STRING_TO_LREAL",
      "STRING_TO_ESTRING",
      "STRING_TO_DATE_AND_TIME",
      "STRING_TO_LDT",
      "STRING_TO_S5TIME",
      "STRING_TO_DATE",
      "STRING_TO_DTL",
      "STRING_TO_DT",
      "STRING_TO_LTOD",
      "STRING_TO_LTIME",
      "STRING_TO_LINT",
      "STRING_TO_TIME",
      "STRING_TO_TOD",
      "STRING_TO_TIME_OF_DAY",
      "STRING_TO_UDINT",
      "STRING_TO_UINT",
      "STRING_TO_USINT",
      "STRUCT",
      "STRUCTURE",
      "SUB",
      "SUCC",
      "T",
      "T_CONTROL",
      "T_CPU",
      "T_DIAG",
      "T_ADDR",
      "T_COMBINE",
      "T_ID",
      "T_PUT_GET",
      "TAN",
      "TASK_REQ",
      "TIME",
      "TIME_TO_DURATION",
      "TIME_TO_LREAL",
      "TIME_TO_REAL",
      "TIME_TO_UDINT",
      "TIME_TO_ULINT",
      "TIME_OF_DAY",
      "TIME_OF_DAY_TO_DTL",
      "TIME_OF_DAY_TO_LTOD",
      "TIME_OF_DAY_TO_TOD",
      "TOD",
      "TOD_TO_LTOD",
      "TOD_TO_TIME",
      "TRIG_R_TRIG",
      "TRIG_F_TRIG",
      "TRUE",
      "TRUNC",
      "TYPE",
      "U",
      "UDINT",
      "UDINT_TO_BOOL",
      "UDINT_TO_BYTE",
      "UDINT_TO_DINT",
      "UDINT_TO_LWORD",
      "UDINT_TO_REAL",
      "UDINT_TO_WORD",
      "UINT_TO_BOOL",
      "UINT_TO_BYTE",
      "UINT_TO_CHAR",
      "UINT_TO_INT",
      "UINT_TO_WORD",
      "USINT",
      "USINT_TO_BOOL",
      "USINT_TO_BYTE",
      "USINT_TO_CHAR",
      "USINT_TO_INT",
      "USINT_TO_WORD",
      "UTC_DT",
      "UTC_DT_SET",
      "UTC_LDT",
      "UTC_LDT_SET",
      "VAR",
      "VAR_INPUT",
      "VAR_IN_OUT",
      "VAR_OUTPUT",
      "VARIANT",
      "VARIANT_GET_TYPE",
      "VARIANT_TO_DATE",
      "VARIANT_TO_DATE_TIME",
      "VARIANT_TO_DINT",
      "VARIANT_TO_INT",
      "VARIANT_TO_LREAL",
      "VARIANT_TO_REAL",
      "VATEST",
      "VOID",
      "VOID_TO_VARIANT",
      "VONLINE",
      "W",
      "WCHAR",
      "WCHAR_TO_DINT",
      "WCHAR_TO_INT",
      "WHILE",
      "WORD",
      "WORD_TO_BCD",
      "WORD_TO_BCD",
      "WORD_TO_BOOL",
      "WORD_TO_BYTE",
      "WORD_TO_CHAR",
      "WORD_TO_DWORD",
      "WORD_TO_INT",
      "WORD_TO_LWORD",
      "XOR",
      "_INSTR",
      "__INSTR"
    };
#endif

    // These lists repeat the ones built from ParserUtilities.StaticConstructor.cs, whose static constructor sorts the partial
    // keywords and standard functions, clones the s_mnemonicChange* lists and fills the language operators
    // from AwlTables; its GermanChangeKeyword/InternationalChangeKeyword are the operand-area lists that
    // ChangeMnemonicKeyword there is written for (these copies hold jump and operation names instead).
    // s_SettingMnemonic repeats the same constant in ParserUtilities.IParserUtilitiesAndCurrentMnemonic.cs, which is built.
#if MNEMONIC_LISTS_OF_PARSERUTILITIES
    /// <summary>
    /// The German and international lists are parallel arrays: the entry at each index is the same
    /// operation in the other mnemonic, so insertions must be made at the same position in both.
    /// </summary>
    private static readonly string[] partialGermanKeyword = { "BE", "BEU", "BA", "BAU", "BEB", "BAB", "PE", "PA", "SPA", "SPB", "SPBN", "SPBNB", "SPBB", "SPBNB", "SPL", "SPM", "SPMN", "SPMZ", "SPMU", "SPMP", "SPO", "SPP", "SPS", "SPZ", "SPU" };
    private static readonly string[] partialInternationalKeyword = { "BEC", "BECU", "BAC", "BACU", "BEBC", "BABC", "PEC", "PAC", "SPAC", "SPBC", "SPBNC", "SPBNBC", "SPBBC", "SPBNBC", "SPL", "SPM", "SPMN", "SPMZ", "SPMU", "SPMP", "SPO", "SPP", "SPS", "SPZ", "SPU" };

    // language keywords that need a declared variable name as argument
    private static readonly string[] GermanChangeKeyword = { "L", "=", "T", "FN", "FP", "S", "R", "ON", "OFF", "OPEN", "STP", "RLO", "NOT", "SET", "CLR", "SAVE", "NOP", "NOP", "I", "+", "-", "*", "/", "MCR(", AwlKeyWord_General.MCR_Right, "[", "==I", "<>I", ">I", "<I", ">=I", "<=I", "==D", "<>D", ">D", "<D", ">=D", "<=D", "==R", "<>R", ">R", "<R", ">=R", "<=R", "==", "<>", ">", "<", ">=", "<=", "UC", "CC", "BTI", "ITB", "BTD", "ITD", "DTB", "DTR", "ITD", "DTB", "DTR", "==?", "<>?", ">?", "<?", ">=?", "<=?", "+I", "-I", "*I", ":I", "+D", "-D", "*D", ":D", "NEGI", "NEGD", "NEGR", "SSI", "SSD", ":R", "SQRT", "SQR", "EXP", "LN", "TAK", "SIN", "COS", "TAN", "ASIN", "ACOS", "ATAN", "NEGI", "NEGD", "NEGR", "CAW", "CAD", AwlKeyWord_General.BEA, AwlKeyWord_General.BEB, "ZY", "ZR", "RND", "TRUNC", "&" };
    /// <summary>
    /// Empty strings hold places where the other mnemonic has an entry with no counterpart here,
    /// keeping indexes aligned with GermanChangeKeyword.
    /// </summary>
    private static readonly string[] InternationalChangeKeyword = { "L", "=", "T", "FRB", "FDB", "S", "R", "UN", "UN-", "NOT+", "NOT-", "RB", "NOT", "SET", "CLR", "SAVE", "NOP", "NOP", "I", "+I", "-I", "*I", "/I", "MFA(", AwlKeyWord_General.MFA_Right, AwlKeyWord_General.LDW, "EQ_I", "NE_I", "GT_I", "LT_I", "GE_I", "LE_I", "EQ_D", "NE_D", "GT_D", "LT_D", "GE_D", "LE_D", "EQ_R", "NE_R", "GT_R", "LT_R", "GE_R", "LE_R", "EQ", "NE", "GT", "LT", "GE", "LE", "UC", "CC", "BTI", "ITB", "BTD", "ITD", "DTB", "DTR", "ITD", "DTB", "DTR", "EQ_W", "NE_W", "GT_W", "LT_W", "GE_W", "LE_W", "ADD_I", "SUB_I", "MUL_I", "DIVD_I", "ADD_D", "SUB_D", "MUL_D", "DIV_D", "NEG_I", "NEG_D", "NEG_R", "SSI", "SSD", "DIV_R", "SQRT", "SQR", "EXP", "LN", "TAK", "SIN", "COS", "TAN", "ASIN", "ACOS", "ATAN", "NEG_I", "NEG_D", "NEG_R", "", "", AwlKeyWord_General.BEC, AwlKeyWord_General.BEU, "ZV0", "ZR1", "RND", "TRUNC", "&" };

    // language keywords that might need a declared variable name as argument
    private static readonly string[] standardFunctions = { "SF", "FC" };

    private static readonly string[] s_InterfaceDataType = { "INTERFACE", "INPUT", "OUTPUT", "IN_OUT", "IN_OUT", "STAT", "CONST", "TEMP" };

    /// <summary>
    /// Parallel to s_mnemonicChangeInternationalKeyword by index; the empty string in the
    /// international list keeps the two aligned.
    /// </summary>
    private static readonly string[] s_mnemonicChangeGermanKeyword = new[] { AwlKeyWord_General.NOP, AwlKeyWord_General.SPBB, AwlKeyWord_General.SPBIB, AwlKeyWord_General.SPBNB, AwlKeyWord_General.SPBNIB, AwlKeyWord_General.SPBNKF, AwlKeyWord_General.KLAMMERZU, AwlKeyWord_General.KLAMMERAUF, AwlKeyWord_General.KLAMMERZU };
    private static readonly string[] s_mnemonicChangeInternationalKeyword = new[] { AwlKeyWord_General.NOP, AwlKeyWord_International.JCB, AwlKeyWord_International.JBI, AwlKeyWord_International.JNBB, AwlKeyWord_International.JNBI, AwlKeyWord_International.JNB_I, "", AwlKeyWord_International.JMZ, AwlKeyWord_International.JPZ };

    /// <summary>
    /// Parallel by index to internLanguageOperator; the two German NOP entries correspond to NOP 0
    /// and NOP 1 in the international list.
    /// </summary>
    private static readonly List<string> germanLanguageOperator = new List<string>() { "O(", "U(", "ON(", "UN(", "X(", "XN(", ")", "(", "NOP", "NOP" };
    private static readonly List<string> internLanguageOperator = new List<string>() { "O(", "A(", "ON(", "AN(", "X(", "XN(", ")", "(", "NOP 0", "NOP 1" };

    private const string s_SettingMnemonic = "General/Application/Mnemonic";
#endif

    #region Scaling from IEC types to base offset
    /// <summary>
    /// Conversion factors used to scale time literals to milliseconds for TIME and to nanoseconds
    /// for LTIME; e.g. 1 d = 24 * 3600000 ms = 86400000 ms.
    /// </summary>
    private const int S_TO_MS = 1000;
    private const int MIN_TO_S = 60;
    private const int MIN_TO_MS = 60000;
    private const int H_TO_MS = 3600000;
    private const int H_TO_M = 60;
    private const int D_TO_MS = 86400000;
    private const int D_TO_H = 24;
    private const long MICS_TO_NS = 1000;
    private const long MS_TO_NS = 1000000;
    private const long S_TO_NS = 1000000000;
    private const long MIN_TO_NS = 60000000000;
    private const long H_TO_NS = 3600000000000;
    private const long D_TO_NS = 86400000000000;

    /// <summary>
    /// TIME values are held in milliseconds as a 32-bit count and LTIME values in nanoseconds as a
    /// 64-bit count, so these are their upper bounds.
    /// </summary>
    private const int TIME_MAX = Int32.MaxValue;
    private const long LTIME_MAX = Int64.MaxValue;

    /// <summary>
    /// S5TIME range in milliseconds: from 10 ms up to 999 * 10000 ms = 9990000 ms.
    /// </summary>
    private const int S5_TIME_MIN = 10;
    private const int S5_TIME_MAX = 9990000;
    private const int S5_ZEITWERT = 999;
    private const int S5_COUNT_MIN = 0;
    private const int S5_COUNT_MAX = 999;
    private const int S5_LIMIT = 14745;
    private const int COUNTER_LIMIT = 2457;

    /// <summary>
    /// DATE years run from 1990 to 2169 with 1990 as the reference year; the long date types use
    /// 1970. DATE_DAYMAX is the largest day count held in 16 bits.
    /// </summary>
    private const int YEARMIN = 1990;
    private const int LYEARMIN = 1970;
    private const int YEARMAX = 2169;
    internal const int REFYEAR = 1990;
    private const int LREFYEAR = 1970;
    private const int DATEMONTHMAX_2169 = 6;
    private const int MONTHMAX = 12;
    private const int MONTHMIN = 1;
    private const int DAYMAX = 31;
    private const int DATEDAYMAX_2169 = 6;
    private const int DAYMIN = 1;
    internal const int DATE_DAYMAX = 65535;
    #endregion

    /// <summary>
    /// Gets the minumum possible base offset of ieee floating point with data precision of 17 decimal places.
    /// </summary>
    private const double s_LRealMinG17 = 2.2250738585072014E-308;
    /// <summary>
    /// Gets the minumum possible base offset of ieee floating point with data precision of 15 decimal places.
    /// </summary>
    private const double s_LRealMinG15 = 2.22507385850721E-308;
    #endregion

    #region Precompiled Regular Expressions

    #region Regular Expressions for global use
    private static readonly TypeBlockAbs_Num s_rx_TypeBlockNr = new TypeBlockAbs_Num();
    private static readonly CodeBlockAbs_Num s_rx_CodeblockTypeNum = new CodeBlockAbs_Num();
    private static readonly Word_Num s_rx_WordNum = new Word_Num();
    #endregion

    #region Regular Expressions for Scanner use
    private static readonly GermanRangeBit_Byte_Bit s_rx_GermanRangeBit = new GermanRangeBit_Byte_Bit();
    private static readonly InternationalRangeBit_Byte_Bit s_rx_InternationalRangeBit = new InternationalRangeBit_Byte_Bit();
    private static readonly DoubleQuote s_rx_DoubleQuote = new DoubleQuote();
    private static readonly UnderLine s_rx_UnderLine = new UnderLine();
    private static readonly DecUnderLine s_rx_DecUnderline = new DecUnderLine();
    private static readonly Dollar_Char s_rx_Dollar = new Dollar_Char();
    private static readonly Dollar_WChar s_rx_WDollar = new Dollar_WChar();
    private static readonly Title_String s_rx_TitleString = new Title_String();
    private static readonly HexType_SixteenHash s_rx_HexPrefix = new HexType_SixteenHash();
    private static readonly OctalHash s_rx_OctalHash = new OctalHash();
    #endregion

    #region Regular Expressions for Lexer
    private static readonly UDec1_dot_UDec2 s_rx_NumDotNum = new UDec1_dot_UDec2();
    private static readonly LTime_Sign_Days_Hours_Minutes_Seconds_Milliseconds s_rx_LTime = new LTime_Sign_Days_Hours_Minutes_Seconds_Milliseconds();
    private static readonly S5Time_Sign_Days_Hours_Minutes_Seconds_Milliseconds s_rx_Time = new S5Time_Sign_Days_Hours_Minutes_Seconds_Milliseconds();
    private static readonly Date_Year_Month_Day s_rx_Date = new Date_Year_Month_Day();
    private static readonly Tod_Hour_Minute_Second_Millisecond s_rx_Tod = new Tod_Hour_Minute_Second_Millisecond();
    private static readonly DT_Year_Month_Day__Hour_Minute_Second_Millisecond s_rx_Dt = new DT_Year_Month_Day__Hour_Minute_Second_Millisecond();
    private static readonly DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_Nanosecond s_rx_DLt = new DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_Nanosecond();
    private static readonly IdentString s_rx_Ident = new IdentString();
    private static readonly PathString s_rx_Path = new PathString();
    private static readonly SkzOrIdentString s_rx_SkzOrIdent = new SkzOrIdentString();

    // The following regular expressions will be used as standard regular expressions:
    private static readonly GermanAnyPointer_Const s_rx_GermanAnyPointer = new GermanAnyPointer_Const();
    private static readonly InternationalAnyPointer_Const s_rx_IntAnyPointer = new InternationalAnyPointer_Const();
    private static readonly GermanAbsOperand s_rx_GermanAbsOperand = new GermanAbsOperand();
    private static readonly InternationalAbsOperand s_rx_InternationalAbsOperand = new InternationalAbsOperand();
    private static readonly signedDec_dotdot_signedDec s_rx_SignedDec_dotdot_signedDec = new signedDec_dotdot_signedDec();
    private static readonly signedDec_dotdot s_rx_signedDec_dotdot = new signedDec_dotdot();
    private static readonly Real_Const s_rx_Real_Const = new Real_Const();
    private static readonly ArOffset_Const s_rx_ArOffsetConst = new ArOffset_Const();
    #endregion

    #region Regular Expressions for Parser grammar
    private static readonly GermanToken s_rx_GermanToken = new GermanToken();
    private static readonly InternationalToken s_rx_IntToken = new InternationalToken();
    private static readonly InterfaceDataType s_rx_InterfaceTypeRegex = new InterfaceDataType();
    #endregion

    /// <summary>
    /// Group indexes into the scanner pattern; they must match the group order of that pattern.
    /// </summary>
    private static readonly int s_ixWhitespace = 1;
    private static readonly int s_ixIdentifier = 6;
    private static readonly int s_ixSkz = 7;
    private static readonly int s_ixConstant = 11;
    private static readonly int s_ixCommentBlock = 16;
    private static readonly int s_ixLineComment = 17;
    private static readonly int s_ixAbsoluteOperand = 20;
    private static readonly int s_ixOperator = 21;
    private static readonly int s_ixLabelTarget = 22;
    private static readonly int s_ixModifier = 23;
    private static readonly int s_ixSliceModifier = 24;
    #endregion

    // Repeats s_ForbiddenLables in ParserUtilities.StaticConstructor.cs (same type), whose static constructor fills it.
#if FORBIDDENLABELS_OF_PARSERUTILITIES
    private static readonly string[] s_ForbiddenLables;
#endif

    // Repeats s_AllowedTypesForOperations built from ParserUtilities.StaticConstructor.cs, whose static constructor creates
    // and fills it by the ParserOperandClass members the enum holds (BIT, DIG, TIM, COUNT, CBLOCK, DBLOCK,
    // SBLOCK); this table names operand classes (A_BIT_ARR ... Z_IO_ANNO_ID) that the enum lacks.
#if ALLOWEDTYPES_OF_PARSERUTILITIES
    /// <summary>
    /// Maps each parser operand class to the data types an operand of that class may have. A null
    /// entry adds no types in TypesForAwlOperation.
    /// </summary>
    private static readonly PEDictionary<ParserOperandClass, TypeClass[]> s_AllowedTypesForOperations = new PEDictionary<ParserOperandClass, TypeClass[]>{
      { ParserOperandClass.A_BIT_ARR, null},
      { ParserOperandClass.A_BIT_ARR_BLK, null},
      { ParserOperandClass.A_BIT_ARR1, null},
      { ParserOperandClass.A_BIT_ARR2, null},
      { ParserOperandClass.A_BIT_ARR2_BLK, null},
      { ParserOperandClass.A_BIT_ARR4, null},
      { ParserOperandClass.A_BIT_ARR4_BLK, null},
      { ParserOperandClass.A_BYTE_ARR, null},
      { ParserOperandClass.A_BYTE_ARR_BLK, null},
      { ParserOperandClass.A_CHAR_ARR, null},
      { ParserOperandClass.A_CHAR_ARR_BLK, null},
      { ParserOperandClass.A_DBL_ARR, null},
      { ParserOperandClass.A_WORD_ARR, null},
      { ParserOperandClass.A_WORD_ARR_BLK, null},
      { ParserOperandClass.B_ANY, new TypeClass[]{TypeClass.Any, TypeClass.ANYSTRUCT, TypeClass.UDT, TypeClass.Array}},
      { ParserOperandClass.B_ARRAY, new TypeClass[]{TypeClass.Array, TypeClass.Struct, TypeClass.UDT, TypeClass.Any, TypeClass.ANYSTRUCT}},
      { ParserOperandClass.B_BLOCK, new TypeClass[]{TypeClass.BlockAny}},
      { ParserOperandClass.B_DB, new TypeClass[]{TypeClass.DB}},
      { ParserOperandClass.B_DBX, new TypeClass[]{TypeClass.DBX, TypeClass.BlockFB, TypeClass.BlockSFB}},
      { ParserOperandClass.B_DBANY, new TypeClass[]{TypeClass.Bool, TypeClass.Byte, TypeClass.Char, TypeClass.Word, TypeClass.DInt, TypeClass.DWord, TypeClass.String, TypeClass.WChar, TypeClass.Array, TypeClass.Struct, TypeClass.UDT, TypeClass.Date, TypeClass.Time, TypeClass.Int, TypeClass.Counter, TypeClass.DATETIME, TypeClass.LDT, TypeClass.DTL, TypeClass.Real, TypeClass.Timer, TypeClass.TimeOfDay, TypeClass.S5Time, TypeClass.LReal, TypeClass.AnyNCharVariant, TypeClass.AnyChar, TypeClass.LInt, TypeClass.ULInt, TypeClass.AnyPrimCharVariant, TypeClass.LTime, TypeClass.USInt, TypeClass.LWord, TypeClass.UDInt, TypeClass.SInt, TypeClass.UInt, TypeClass.ANYSTRUCT, TypeClass.ANY16_Primary, TypeClass.ANYSTRUCT_EXTENDED}},
      { ParserOperandClass.B_X, new TypeClass[]{TypeClass.Bool}},
      { ParserOperandClass.B15, new TypeClass[]{TypeClass.BlockAny, TypeClass.ANYSTRUCT, TypeClass.VARIANT}},
      { ParserOperandClass.B16, new TypeClass[]{TypeClass.BlockAny, TypeClass.ANYSTRUCT, TypeClass.VARIANT}},
      { ParserOperandClass.C_ATTRIBUTE,new TypeClass[]{TypeClass.CounterAttribute, TypeClass.UInt}},
      { ParserOperandClass.D_NUM_R, new TypeClass[]{TypeClass.Any, TypeClass.VARIANT }},
      { ParserOperandClass.D_BOOL, new TypeClass[]{TypeClass.Any, TypeClass.VARIANT }},
      { ParserOperandClass.D_BYTE, new TypeClass[]{TypeClass.Any, TypeClass.Int, TypeClass.DInt, TypeClass.Word, TypeClass.DWord, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.D_WORD, new TypeClass[]{TypeClass.Any, TypeClass.DInt, TypeClass.Int, TypeClass.DWord, TypeClass.Word, TypeClass.VARIANT, TypeClass.Char, TypeClass.WChar, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.D_NUM, new TypeClass[]{TypeClass.Any, TypeClass.VARIANT }},
      { ParserOperandClass.E_BOOL, new TypeClass[]{TypeClass.Bool, TypeClass.VARIANT}},
      { ParserOperandClass.E_BYTE, new TypeClass[]{TypeClass.Byte, TypeClass.DInt, TypeClass.Int, TypeClass.Word, TypeClass.DWord, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.E_CHAR, new TypeClass[]{TypeClass.Char, TypeClass.AnyChar, TypeClass.WChar, TypeClass.DInt, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.E_WORD, new TypeClass[]{TypeClass.Word, TypeClass.DWord, TypeClass.Int, TypeClass.DInt, TypeClass.VARIANT, TypeClass.RSET, TypeClass.DWORD_APERIODIC, TypeClass.WORD_CYCLIC, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.E_NUM, new TypeClass[]{TypeClass.Int, TypeClass.DInt, TypeClass.Word, TypeClass.DWord, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.E_NUM_R, new TypeClass[]{TypeClass.AnyReal, TypeClass.AnyNum_UDT, TypeClass.VARIANT, TypeClass.AnyNumeric}},
      { ParserOperandClass.F_NEW, new TypeClass[]{TypeClass.FB}},
      { ParserOperandClass.FB, new TypeClass[]{TypeClass.FB}},
      { ParserOperandClass.FC, new TypeClass[]{TypeClass.FC}},
      { ParserOperandClass.J_BLOCK, new TypeClass[]{TypeClass.OB, TypeClass.FB, TypeClass.SFB, TypeClass.FC, TypeClass.SFC}},
      { ParserOperandClass.L_NEW, new TypeClass[]{TypeClass.BlockFB, TypeClass.BlockFC, TypeClass.Void}},
      { ParserOperandClass.L_TRML, new TypeClass[]{TypeClass.Label}},
      { ParserOperandClass.M_PADR,null},
      { ParserOperandClass.N_NEW, new TypeClass[]{TypeClass.DB}},
      { ParserOperandClass.O_BOOL, new TypeClass[]{TypeClass.Bool, TypeClass.VARIANT}},
      { ParserOperandClass.O_BYTE, new TypeClass[]{TypeClass.Byte, TypeClass.DInt, TypeClass.Int, TypeClass.Word, TypeClass.DWord, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.O_CHAR, new TypeClass[]{TypeClass.Char, TypeClass.AnyChar, TypeClass.WChar, TypeClass.Int, TypeClass.DInt, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.O_CNT,new TypeClass[]{TypeClass.Counter, TypeClass.UInt}},
      { ParserOperandClass.O_CU,new TypeClass[]{TypeClass.CounterUpDown, TypeClass.UInt}},
      { ParserOperandClass.O_DIRREG,null},
      { ParserOperandClass.O_DBR, new TypeClass[]{TypeClass.DBX, TypeClass.DB, TypeClass.BlockFB, TypeClass.BlockSFB}},
      { ParserOperandClass.O_INTREG,null},
      { ParserOperandClass.O_TIM,new TypeClass[]{TypeClass.Timer, TypeClass.UInt}},
      { ParserOperandClass.O_WORD, new TypeClass[]{TypeClass.Word, TypeClass.DWord, TypeClass.DInt, TypeClass.Int, TypeClass.DBX, TypeClass.DWORD_APERIODIC, TypeClass.WORD_CYCLIC, TypeClass.BlockFB, TypeClass.BlockSFB, TypeClass.DB, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.O2_WORD, new TypeClass[]{TypeClass.Word, TypeClass.DWord, TypeClass.DInt, TypeClass.Int, TypeClass.DBX, TypeClass.BlockFB, TypeClass.BlockSFB, TypeClass.DB, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.P_ADR,null},
      { ParserOperandClass.P_AIADR,null},
      { ParserOperandClass.P_BOOL, new TypeClass[]{TypeClass.Bool, TypeClass.VARIANT}},
      { ParserOperandClass.P_BYT1, new TypeClass[]{TypeClass.Word, TypeClass.DWord, TypeClass.DInt, TypeClass.Int, TypeClass.DBX, TypeClass.BlockFB, TypeClass.BlockSFB, TypeClass.DB, TypeClass.VARIANT, TypeClass.ANY16_Primary, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.P_BYT2, new TypeClass[]{TypeClass.Word, TypeClass.DInt, TypeClass.Int, TypeClass.AnyChar, TypeClass.DB, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.P_NUM, new TypeClass[]{TypeClass.DInt, TypeClass.Int, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.P_NUM_R, new TypeClass[]{TypeClass.Real, TypeClass.DInt, TypeClass.Int, TypeClass.VARIANT, TypeClass.AnyNumeric, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.R_ADR,null},
      { ParserOperandClass.R_BOOL, new TypeClass[]{TypeClass.Bool, TypeClass.VARIANT}},
      { ParserOperandClass.R_BYTE, new TypeClass[]{TypeClass.Word, TypeClass.DInt, TypeClass.Int, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.R_NUM, new TypeClass[]{TypeClass.Word, TypeClass.DInt, TypeClass.Int, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.S_BLOCK, new TypeClass[]{TypeClass.OB, TypeClass.DB, TypeClass.FB, TypeClass.SFB, TypeClass.FC, TypeClass.SFC, TypeClass.SDB, TypeClass.UDT}},
      { ParserOperandClass.S_BLOCK1, new TypeClass[]{TypeClass.OB, TypeClass.FB, TypeClass.SFB, TypeClass.FC, TypeClass.SFC}},
      { ParserOperandClass.S_BLOCK2, new TypeClass[]{TypeClass.FB, TypeClass.SFB, TypeClass.FC, TypeClass.SFC}},
      { ParserOperandClass.S_BLOCK3, new TypeClass[]{TypeClass.OB, TypeClass.FB, TypeClass.FC}},
      { ParserOperandClass.S_BLOCK4, new TypeClass[]{TypeClass.OB, TypeClass.FB, TypeClass.FC}},
      { ParserOperandClass.S_BLOCK5, new TypeClass[]{TypeClass.OB, TypeClass.FB, TypeClass.FC}},
      { ParserOperandClass.S_BLOCK7, new TypeClass[]{TypeClass.OB, TypeClass.FB, TypeClass.SFB, TypeClass.FC, TypeClass.SFC, TypeClass.SDB}},
      { ParserOperandClass.S_BLOCK14, new TypeClass[]{TypeClass.FB, TypeClass.SFB}},
      { ParserOperandClass.S_BLOCK15, new TypeClass[]{TypeClass.FC, TypeClass.SFC}},
      { ParserOperandClass.S_BLOCKDB, new TypeClass[]{TypeClass.DB, TypeClass.SDB}},
      { ParserOperandClass.S_BLOCKFB, new TypeClass[]{TypeClass.FB, TypeClass.SFB}},
      { ParserOperandClass.S_BLOCKFC, new TypeClass[]{TypeClass.FC, TypeClass.SFC}},
      { ParserOperandClass.S_C, new TypeClass[]{TypeClass.Counter}},
      { ParserOperandClass.S_DB, new TypeClass[]{TypeClass.DB}},
      { ParserOperandClass.S_DBX, new TypeClass[]{TypeClass.BlockFB, TypeClass.BlockSFB, TypeClass.DBX}},
      { ParserOperandClass.S_OB1, new TypeClass[]{TypeClass.OB}},
      { ParserOperandClass.S_T, new TypeClass[]{TypeClass.Timer}},
      { ParserOperandClass.T_BOOL, new TypeClass[]{TypeClass.Bool, TypeClass.VARIANT, TypeClass.BlockAnyAccessible, TypeClass.ANYSTRUCT_EXTENDED}},
      { ParserOperandClass.T_BYTE, new TypeClass[]{TypeClass.Byte, TypeClass.DInt, TypeClass.Int, TypeClass.Word, TypeClass.DWord, TypeClass.VARIANT, TypeClass.BlockAnyAccessible, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.T_CHAR, new TypeClass[]{TypeClass.Char, TypeClass.WChar, TypeClass.DInt, TypeClass.VARIANT, TypeClass.BlockAnyAccessible, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.T_CNT,new TypeClass[]{TypeClass.Counter, TypeClass.UInt}},
      { ParserOperandClass.T_COUNTER,new TypeClass[]{TypeClass.Counter, TypeClass.UInt}},
      { ParserOperandClass.T_CU, new TypeClass[]{TypeClass.CounterUpDown, TypeClass.UInt}},
      { ParserOperandClass.T_DBBLOCK, new TypeClass[]{TypeClass.DB, TypeClass.BlockAnyAccessible}},
      { ParserOperandClass.T_FBBLOCK, new TypeClass[]{TypeClass.FB, TypeClass.BlockAnyAccessible}},
      { ParserOperandClass.T_FCBLOCK, new TypeClass[]{TypeClass.FC, TypeClass.BlockAnyAccessible}},
      { ParserOperandClass.T_SDBBLOCK, new TypeClass[]{TypeClass.SDB, TypeClass.BlockAnyAccessible}},
      { ParserOperandClass.T_TIM,new TypeClass[]{TypeClass.Timer, TypeClass.UInt}},
      { ParserOperandClass.T_WO,new TypeClass[]{TypeClass.DBX, TypeClass.DWord, TypeClass.DInt, TypeClass.Int, TypeClass.VARIANT, TypeClass.BlockAnyAccessible, TypeClass.BlockFB, TypeClass.BlockSFB, TypeClass.DB, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.T_WORD, new TypeClass[]{TypeClass.Word, TypeClass.DWord, TypeClass.DInt, TypeClass.Int, TypeClass.VARIANT, TypeClass.RSET, TypeClass.BlockAnyAccessible, TypeClass.AnyElementaryPrimaryType, TypeClass.DWORD_APERIODIC, TypeClass.WORD_CYCLIC}},
      { ParserOperandClass.T_WORDCOUNTERTMR, new TypeClass[]{TypeClass.Int, TypeClass.Word, TypeClass.UInt, TypeClass.DInt, TypeClass.DWord}},
      { ParserOperandClass.T_WORDCTUD,new TypeClass[]{TypeClass.Int, TypeClass.Word, TypeClass.UInt, TypeClass.DInt, TypeClass.DWord}},
      { ParserOperandClass.U_CNA,new TypeClass[]{TypeClass.Timer, TypeClass.Counter, TypeClass.CounterUpDown, TypeClass.UInt}},
      { ParserOperandClass.W_CNADR,new TypeClass[]{TypeClass.Timer, TypeClass.Counter, TypeClass.CounterUpDown, TypeClass.UInt}},
      { ParserOperandClass.W_CNTR,new TypeClass[]{TypeClass.Timer, TypeClass.Counter, TypeClass.CounterUpDown, TypeClass.UInt}},
      { ParserOperandClass.X_BOOL, new TypeClass[]{TypeClass.Bool, TypeClass.VARIANT}},
      { ParserOperandClass.X_BYTE, new TypeClass[]{TypeClass.Byte, TypeClass.DInt, TypeClass.Int, TypeClass.Word, TypeClass.DWord, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.X_CHAR, new TypeClass[]{TypeClass.Char, TypeClass.AnyChar, TypeClass.WChar, TypeClass.DInt, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.X_CNT,new TypeClass[]{TypeClass.Counter, TypeClass.UInt}},
      { ParserOperandClass.X_CU,new TypeClass[]{TypeClass.CounterUpDown, TypeClass.UInt}},
      { ParserOperandClass.X_TIM,new TypeClass[]{TypeClass.Timer, TypeClass.UInt}},
      { ParserOperandClass.Y_NUM, new TypeClass[]{TypeClass.Int, TypeClass.DInt, TypeClass.Word, TypeClass.DWord, TypeClass.VARIANT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.Z_ANY, new TypeClass[]{TypeClass.Bool, TypeClass.Byte, TypeClass.Word, TypeClass.DInt, TypeClass.DWord, TypeClass.Char, TypeClass.VARIANT, TypeClass.AnyNumeric, TypeClass.String, TypeClass.Counter, TypeClass.Timer, TypeClass.Date, TypeClass.Time, TypeClass.DATETIME, TypeClass.S5Time, TypeClass.TimeOfDay, TypeClass.WChar, TypeClass.LDT, TypeClass.Int, TypeClass.LTime, TypeClass.DTL, TypeClass.AnyChar, TypeClass.Array, TypeClass.Any, TypeClass.AnyNCharVariant, TypeClass.AnyPrimCharVariant, TypeClass.BlockAny, TypeClass.CounterAttribute, TypeClass.CounterUpDown, TypeClass.Label, TypeClass.ANYSTRUCT, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.Z_CONST, new TypeClass[]{TypeClass.Any, TypeClass.VARIANT, TypeClass.AnyNumeric, TypeClass.AnyElementaryPrimaryType}},
      { ParserOperandClass.Z_DYN,new TypeClass[]{TypeClass.Word}},
      { ParserOperandClass.Z_IO_ANNO_ID,new TypeClass[]{TypeClass.Word}},
    };
#endif
  }
}
