/*
 * Converts PLC source text between German and international mnemonic forms and splits it into
 * classified tokens. StringToTokenArray first rewrites any p# pointer prefix through
 * AdaptAnyPointerStringToMnemonic. It then runs the mnemonic's token regex over the text and types
 * each match by the named group that succeeded, looking up identifiers in sorted keyword tables.
 * Other helpers swap counter letters, turn plain numeric literals into time or date strings of an
 * expected type, map type classes to bit widths, read an operand range from pointer-like constants
 * and copy a cross-reference as an INDEX access. The regexes, group indices and keyword tables are
 * static fields shared by all these calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public sealed partial class ParserUtilities : DlcBase, IParserUtilitiesInternal, IParserUtilities, IMnemonicSettingProvider, IOperandSupport
	{
		/// <summary>
		/// A null input throws, and an UNDEFINED mnemonic returns false with both outputs null.
		/// Otherwise the method returns true with two parallel arrays of equal length, which are
		/// empty when nothing matches, because every branch below adds to both lists together or
		/// adds to neither.
		/// </summary>
		public static bool StringToTokenArray(Mnemonic currentMnemonic, string input, out string[] tokens, out TokenType[] tokenTypes)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			if (currentMnemonic == Mnemonic.UNDEFINED)
			{
				tokens = null;
				tokenTypes = null;
				return false;
			}
			List<string> tokenList = new List<string>(10);
			List<TokenType> tokenTypeList = new List<TokenType>(10);
			Regex rx_IntToken;
			// Any mnemonic other than German, International included, uses the international
			// regex.
			if (currentMnemonic != Mnemonic.German)
			{
				rx_IntToken = s_rx_IntToken;
			}
			else
			{
				rx_IntToken = s_rx_GermanToken;
			}
			// The pointer prefix is rewritten before matching, so that a p# operand written in the
			// other mnemonic is tokenized in the form of the current one.
			string originalValue = ParserUtilities.AdaptAnyPointerStringToMnemonic(input, currentMnemonic);
			for (Match match = rx_IntToken.Match(originalValue); match.Success; match = match.NextMatch())
			{
				TokenType tokenType = TokenType.UNDEFINED;
				// groupIndex changes only for identifiers and SKZ matches; group 0 is the whole
				// match.
				int groupIndex = 0;
				if (match.Groups[s_ixWhitespace].Success)
				{
					tokenType = TokenType.WSPACE;
				}
				else if (match.Groups[s_ixIdentifier].Success)
				{
					groupIndex = s_ixIdentifier;
					// Text is uppercased before lookup, and each lookup is a binary search. The
					// tables must therefore be sorted and hold uppercase entries, or a word that
					// is present is missed. The order of the checks sets precedence: a word found
					// in more than one table takes the first type that matches, so STR wins over
					// RESW.
					string text = match.Groups[s_ixIdentifier].Value.ToUpperInvariant();
					if (Array.BinarySearch<string>(ParserUtilities.structuringKeyword, text) >= 0)
					{
						tokenType = TokenType.STR;
					}
					else if (ParserUtilities.s_reservedWord.BinarySearch(text) >= 0)
					{
						tokenType = TokenType.RESW;
					}
					else if ((currentMnemonic == Mnemonic.German && ParserUtilities.germanLanguageOperator.BinarySearch(text) >= 0) || (currentMnemonic == Mnemonic.International && ParserUtilities.internLanguageOperator.BinarySearch(text) >= 0))
					{
						tokenType = TokenType.LOP;
					}
					else if (Array.BinarySearch<string>(ParserUtilities.standardFunctions, text) >= 0)
					{
						tokenType = TokenType.PFC;
					}
					else if ((currentMnemonic == Mnemonic.German && Array.BinarySearch<string>(ParserUtilities.partialGermanKeyword, text) >= 0) || (currentMnemonic == Mnemonic.International && Array.BinarySearch<string>(ParserUtilities.partialInternationalKeyword, text) >= 0))
					{
						tokenType = TokenType.PARTIALKW;
					}
					else
					{
						tokenType = TokenType.IDF;
					}
				}
				else if (match.Groups[s_ixSkz].Success)
				{
					tokenType = TokenType.SKZ;
					groupIndex = s_ixSkz;
				}
				else if (match.Groups[s_ixLabelTarget].Success)
				{
					tokenType = TokenType.LTAR;
				}
				else if (match.Groups[s_ixConstant].Length != 0)
				{
					tokenType = TokenType.CONST;
				}
				else if (match.Groups[s_ixCommentBlock].Success)
				{
					tokenType = TokenType.CMNTBLOCK;
				}
				else if (match.Groups[s_ixLineComment].Success)
				{
					tokenType = TokenType.CMNTLINE;
				}
				else if (match.Groups[s_ixAbsoluteOperand].Success)
				{
					tokenType = TokenType.ABSADR;
				}
				else if (match.Groups[s_ixOperator].Success)
				{
					// The lookup uses the whole match text, not the operator group's value.
					if ((currentMnemonic == Mnemonic.German && ParserUtilities.germanLanguageOperator.BinarySearch(match.Value.ToUpperInvariant()) >= 0) || (currentMnemonic == Mnemonic.International && ParserUtilities.internLanguageOperator.BinarySearch(match.Value.ToUpperInvariant()) >= 0))
					{
						tokenType = TokenType.LOP;
					}
					else
					{
						tokenType = TokenType.OPERAND;
					}
				}
				else if (match.Groups[s_ixSliceModifier].Success)
				{
					tokenType = TokenType.IDF;
				}
				// A modifier match stores the base text from group groupIndex and the modifier as two
				// tokens. For whitespace, constants and similar kinds groupIndex stays 0, so the whole
				// match is emitted as the first of the two.
				if (match.Groups[s_ixModifier].Success)
				{
					tokenList.Add(match.Groups[groupIndex].Value);
					tokenTypeList.Add(tokenType);
					tokenType = TokenType.MODIFIER;
					tokenList.Add(match.Groups[s_ixModifier].Value);
					tokenTypeList.Add(tokenType);
				}
				else if (tokenType == TokenType.CONST && tokenList.Count >= 1 && tokenTypeList[tokenTypeList.Count - 1] == TokenType.CONST)
				{
					tokenList[tokenList.Count - 1] += match.Value;
				}
				else
				{
					tokenList.Add(match.Value);
					tokenTypeList.Add(tokenType);
				}
			}
			tokens = tokenList.ToArray();
			tokenTypes = tokenTypeList.ToArray();
			return true;
		}

		/// <summary>
		/// The text is parsed in the other mnemonic, and only a counter that parses with isComplex
		/// clear is changed. For a German target, "C 5" parsed as international becomes "Z 5". The
		/// swap replaces every C or c in the whole string. A mnemonic that is neither German nor
		/// International parses as German and is returned unchanged.
		/// </summary>
		internal static string AdaptCounterStringToMnemonic(string originalValue, Mnemonic mnemonic)
		{
			OperandRange operandRange;
			OperandWidth operandWidth;
			ushort byteAddress;
			ushort bitAddress;
			bool isComplex;
			bool isIllegal;
			// The text is parsed in the opposite mnemonic, because it is expected to be in the
			// other form before being converted. Only a counter access that parses and has isComplex
			// clear gets its letter swapped.
			Mnemonic mnemonic2 = (mnemonic == Mnemonic.German) ? Mnemonic.International : Mnemonic.German;
			if (ParserUtilities.ParseAbsoluteAccess(originalValue, mnemonic2, out operandRange, out operandWidth, out byteAddress, out bitAddress, out isComplex, out isIllegal) && operandRange == OperandRange.Counter && !isComplex)
			{
				if (mnemonic == Mnemonic.German)
				{
					originalValue = originalValue.Replace('C', 'Z');
					originalValue = originalValue.Replace('c', 'z');
				}
				else if (mnemonic == Mnemonic.International)
				{
					originalValue = originalValue.Replace('Z', 'C');
					originalValue = originalValue.Replace('z', 'c');
				}
			}
			return originalValue;
		}

		/// <summary>
		/// Any other expected type returns s unchanged. Parsing tries decimal (after stripping a
		/// leading "10#"), then hex, then octal only for an "8#" prefix, then binary only for a
		/// "2#" prefix. A failed parse or cast returns originalText with any "10#" still in place.
		/// </summary>
		internal static string AdaptDecimalStringTo_Time_LTime_Tod_LDT_LTOD_Date(string s, TypeClass expectedType)
		{
			string originalText = s;
			if (expectedType != TypeClass.TYPETIME && expectedType != TypeClass.TYPELTIME && expectedType != TypeClass.TYPETOD && expectedType != TypeClass.TYPELDATE_AND_TIME && expectedType != TypeClass.TYPELTOD && expectedType != TypeClass.TYPEDATE)
			{
				return s;
			}
			bool parsed;
			TypeClass typeClass;
			int numberOfUnderlines;
			ulong parsedValue;
			bool hasTypeQualifier = false;
			if (s.Length > 3 && s.StartsWith("10#"))
			{
				s = s.Substring(3);
			}
			parsedValue = ParserUtilities.ParseUnderlinedULInt64Value(s, out parsed, out numberOfUnderlines, out typeClass);
			if (!parsed)
			{
				parsedValue = ParserUtilities.ParseUnderlinedHexvalue(s, out parsed, out typeClass, out numberOfUnderlines, out hasTypeQualifier);
			}
			// When the hex parse reports hasTypeQualifier, the original text is returned unchanged.
			if (parsed && hasTypeQualifier)
			{
				return originalText;
			}
			if (!parsed && s.StartsWith("8#"))
			{
				parsedValue = ParserUtilities.ParseUnderlinedOctalValue(s, out parsed, out typeClass, out numberOfUnderlines);
			}
			if (!parsed && s.StartsWith("2#"))
			{
				parsedValue = ParserUtilities.ParseUnderlinedBinaryvalue(s, out parsed, out typeClass, out numberOfUnderlines);
			}
			// CastToExpectedType may change typeClass through ref, and the switch uses that
			// result. For example, "10#100" with TYPETIME strips to "100", parses as decimal, and
			// on a successful cast gives GetTimeString(100). A resulting type outside the six
			// cases falls through to originalText.
			if (parsed && ParserUtilities.CastToExpectedType(ref parsedValue, ref typeClass, expectedType))
			{
				switch (typeClass)
				{
				case TypeClass.TYPEDATE:
					return StringUtilities.GetDateString((ushort)parsedValue);
				case TypeClass.TYPETOD:
					return StringUtilities.GetTodString((int)parsedValue);
				case TypeClass.TYPELTOD:
					return StringUtilities.GetLTodString((long)parsedValue);
				case TypeClass.TYPETIME:
					return StringUtilities.GetTimeString((int)parsedValue);
				case TypeClass.TYPELTIME:
					return StringUtilities.GetTimeString((long)parsedValue);
				case TypeClass.TYPELDATE_AND_TIME:
					return StringUtilities.GetLDTString((long)parsedValue);
				}
			}
			return originalText;
		}

		/// <summary>
		/// True only for the char, real and string types listed; every other type gives false.
		/// </summary>
		public static bool UseValueString(TypeClass dataType)
		{
			switch (dataType)
			{
			case TypeClass.TYPECHAR:
			case TypeClass.TYPEREAL:
			case TypeClass.TYPESTRING:
			case TypeClass.TYPELREAL:
			case TypeClass.TYPEWCHAR:
			case TypeClass.TYPEWSTRING:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Only text whose trimmed start is "p#" (in any case) is examined. When the whole text
		/// already tests as a pointer in the form opposite to the target, it is kept as one part;
		/// otherwise it is split with the target mnemonic's regex.
		/// </summary>
		internal static string AdaptAnyPointerStringToMnemonic(string originalValue, Mnemonic mnemonic)
		{
			if (!originalValue.TrimStart(Array.Empty<char>()).StartsWith("p#", StringComparison.OrdinalIgnoreCase))
			{
				return originalValue;
			}
			string[] parts;
			if (mnemonic == Mnemonic.German)
			{
				if (ParserUtilities.IsIntAnyPointer(originalValue))
				{
					parts = new string[]
					{
						originalValue
					};
				}
				else
				{
					parts = s_rx_GermanToken.Split(originalValue);
				}
			}
			else if (ParserUtilities.IsGermanAnyPointer(originalValue))
			{
				parts = new string[]
				{
					originalValue
				};
			}
			else
			{
				parts = s_rx_IntToken.Split(originalValue);
			}
			for (int i = 0; i < parts.Length; i++)
			{
				string tmpElement = parts[i];
				bool isGermanPointer = ParserUtilities.IsGermanAnyPointer(tmpElement);
				bool isIntPointer = ParserUtilities.IsIntAnyPointer(tmpElement);
				if (isGermanPointer || isIntPointer)
				{
					// Only a pointer in the form opposite to the target is converted. The first
					// part that converts returns at once, so later parts are not examined.
					if ((mnemonic == Mnemonic.International && isGermanPointer) || (mnemonic == Mnemonic.German && isIntPointer))
					{
						Match match = Regex.Match(tmpElement, "[Pp]#[ ]*[qQiIaAeE][ ]*\\d");
						if (match.Success)
						{
							Regex regex = new Regex("[Pp]#[ ]*[qQiIaAeE]");
							// Case folding and space removal apply only to the prefix test. The
							// replacement acts on originalValue, so every matching prefix in it is
							// rewritten and the spaces inside the prefix go: "p# q 1.0" becomes
							// "P#A 1.0".
							string text = tmpElement.ToUpper(CultureInfo.InvariantCulture).Replace(" ", "");
							if (text.StartsWith("P#Q"))
							{
								return regex.Replace(originalValue, "P#A");
							}
							if (text.StartsWith("P#I"))
							{
								return regex.Replace(originalValue, "P#E");
							}
							if (text.StartsWith("P#A"))
							{
								return regex.Replace(originalValue, "P#Q");
							}
							if (text.StartsWith("P#E"))
							{
								return regex.Replace(originalValue, "P#I");
							}
						}
					}
				}
			}
			return originalValue;
		}

		/// <summary>
		/// Returns the width in bits, or -1 for any type not listed here.
		/// </summary>
		internal static int TypeToBitSize(TypeClass type)
		{
			int result = -1;
			switch (type)
			{
			case TypeClass.TYPEBOOL:
				result = 1;
				break;
			case TypeClass.TYPEBYTE:
			case TypeClass.TYPECHAR:
			case TypeClass.TYPEUSINT:
			case TypeClass.TYPESINT:
				result = 8;
				break;
			case TypeClass.TYPEWORD:
			case TypeClass.TYPEINT:
			case TypeClass.TYPEDATE:
			case TypeClass.TYPES5TIME:
			case TypeClass.TYPEBLOCK_FB:
			case TypeClass.TYPEBLOCK_FC:
			case TypeClass.TYPEBLOCK_DB:
			case TypeClass.TYPEBLOCK_SDB:
			case TypeClass.TYPECOUNTER:
			case TypeClass.TYPETIMER:
			case TypeClass.TYPEUINT:
			case TypeClass.TYPEWCHAR:
			case TypeClass.TYPEDB_ANY:
				result = 16;
				break;
			case TypeClass.TYPEDWORD:
			case TypeClass.TYPEDINT:
			case TypeClass.TYPEREAL:
			case TypeClass.TYPETOD:
			case TypeClass.TYPETIME:
			case TypeClass.TYPEUDINT:
			case TypeClass.TYPE1SEC_TIMER:
			case TypeClass.TYPE10MSEC_TIMER:
			case TypeClass.TYPE100MSEC_TIMER:
			case TypeClass.TYPE10SEC_TIMER:
			case TypeClass.TYPER1SEC_TIMER:
			case TypeClass.TYPER10MSEC_TIMER:
			case TypeClass.TYPER100MSEC_TIMER:
			case TypeClass.TYPER10SEC_TIMER:
				result = 32;
				break;
			case TypeClass.TYPEPOINTER:
				result = 48;
				break;
			case TypeClass.TYPELREAL:
			case TypeClass.TYPEULINT:
			case TypeClass.TYPELINT:
			case TypeClass.TYPELWORD:
			case TypeClass.TYPELTIME:
			case TypeClass.TYPELTOD:
			case TypeClass.TYPELDATE_AND_TIME:
				result = 64;
				break;
			case TypeClass.TYPEANY:
				result = 80;
				break;
			case TypeClass.TYPEDATE_AND_TIME:
				result = 64;
				break;
			case TypeClass.TYPEVARIANT:
				result = 96;
				break;
			}
			return result;
		}

		/// <summary>
		/// A null constant, a null value, or any base type other than the three cases gives
		/// UNDEFINED. The data type is passed through HWOperandTypeMapping.HWTypeToBaseType before
		/// the switch.
		/// </summary>
		internal static OperandRange GetPointerOperandRange(IConstant constant)
		{
			if (constant == null)
			{
				return OperandRange.UNDEFINED;
			}
			IInitInfo constantValue = constant.ConstantValue;
			if (constantValue == null)
			{
				return OperandRange.UNDEFINED;
			}
			switch (HWOperandTypeMapping.HWTypeToBaseType(constantValue.DataType))
			{
			case TypeClass.TYPEPOINTER:
				// Each of the three forms applies the same mask test and the same field extraction
				// plus one to its own pointer word: Ptr, DwordVal, or the Ptr of the embedded
				// pointer_val.
				if ((constantValue.PointerVal.Ptr & 2147483648U) != 0U)
				{
					return (OperandRange)(((constantValue.PointerVal.Ptr & 251658240U) >> 24) + 1U);
				}
				return OperandRange.UNDEFINED;
			case TypeClass.TYPEAOM_IDENT:
				if ((constantValue.DwordVal & 2147483648U) != 0U)
				{
					return (OperandRange)(((constantValue.DwordVal & 251658240U) >> 24) + 1U);
				}
				return OperandRange.UNDEFINED;
			case TypeClass.TYPEANY:
				if ((constantValue.AnyVal.pointer_val.Ptr & 2147483648U) != 0U)
				{
					return (OperandRange)(((constantValue.AnyVal.pointer_val.Ptr & 251658240U) >> 24) + 1U);
				}
				return OperandRange.UNDEFINED;
			default:
				return OperandRange.UNDEFINED;
			}
		}

		/// <summary>
		/// Null gives null; otherwise the result is a copy with every field kept except the access
		/// kind, which becomes INDEX.
		/// </summary>
		public static CrossRefLocation? GetIndexCrossRef(CrossRefLocation? xref)
		{
			if (xref == null)
			{
				return default(CrossRefLocation?);
			}
			return new CrossRefLocation?(new CrossRefLocation(CrossRefAccessKind.INDEX, xref.Value.LineNo, xref.Value.Name, xref.Value.NetId, xref.Value.OperationId, xref.Value.UId, xref.Value.Hidden));
		}
	}
}
