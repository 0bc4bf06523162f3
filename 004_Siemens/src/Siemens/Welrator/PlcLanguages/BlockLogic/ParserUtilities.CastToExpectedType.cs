/*
 * Converts compile-time constants between PLC data types and parses initial-value strings into
 * typed constants. CastToExpectedType relabels a raw 64-bit constant and its type in place when
 * the value fits the target type's range, sign-extending or narrowing the bits for some type
 * pairs, and reports whether the target was reached. UpgradeToDestType applies that cast to an
 * IInitInfo and keeps the result only when signedness is unchanged. The interface method InitValue
 * first tries ParseStandardValue, which handles plain decimal numbers, 16#-style hex literals and
 * boolean words for one expected type. Only when that returns null does it hand the string to a
 * lazily created, cached Parser, the only instance state involved.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.CodeGenClassic.DOLExternal;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.Identifier;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLInternal.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLInternal.Identifier;
using Siemens.Welrator.Lang.Types.DOLInternal.ToolBox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   /// <summary>
   /// This class defines helper routines to parse S7 strings to compile time values / types
   /// </summary>
   public sealed partial class ParserUtilities : DlcBase, IParserUtilitiesInternal, IParserUtilities, IMnemonicSettingProvider, IOperandSupport
   {
      /// <summary>
      /// Works on the raw 64-bit pattern and type of a constant, both passed by ref. On success
      /// srcType equals the mapped destination type and srcValue holds the bit pattern for it. On
      /// failure neither is changed, because every branch that writes srcValue also writes srcType,
      /// and the result is just whether srcType now equals the destination.
      /// </summary>
      internal static bool CastToExpectedType(ref UInt64 srcValue, ref TypeClass srcType, TypeClass destTypeHW)
      {
         // All comparisons below use this mapped base type, not destTypeHW itself. A hardware type
         // is therefore treated exactly like the base type it maps to.
         TypeClass destType = HWOperandTypeMapping.HWTypeToBaseType(destTypeHW);
         // Pointer markers take part in no conversion: a pointer only matches a pointer, and a
         // non-pointer never becomes one.
         if ((srcType == TypeClass.PointerMarker_Span) || (destType == TypeClass.PointerMarker_Span))
         {
            return destType == srcType; // Don't try to cast to or from pointers.
         }

         // First pass decides whether the destination can be reached at all. Identical types
         // succeed at once without touching the value. For the integer, bit-string and time-like
         // types listed, a mismatch falls through to the range checks below. LReal is reachable
         // only from LWord, and any other destination needs an exact match.
         switch (destType)
         {
            case TypeClass.Bool:
            case TypeClass.Byte:
            case TypeClass.Word:
            case TypeClass.Int:
            case TypeClass.DWord:
            case TypeClass.DInt:
            case TypeClass.Date:
            case TypeClass.TimeOfDay:
            case TypeClass.Time:
            case TypeClass.ULInt:
            case TypeClass.LInt:
            case TypeClass.LWord:
            case TypeClass.USInt:
            case TypeClass.UInt:
            case TypeClass.UDInt:
            case TypeClass.SInt:
            case TypeClass.LTime:
            case TypeClass.LTimeOfDay:
            case TypeClass.LDT:
               // The same type needs no range check, so the value is returned as stored.
               if (destType == srcType)
               {
                  return true;
               }
               break;

            case TypeClass.LReal:
               // The 64 bits of an LWord are reinterpreted as a double without changing srcValue;
               // only the type label changes. Any other source for LReal falls through to the
               // second switch, which has no LReal case, so it fails.
               if (srcType == TypeClass.LWord)
               {
                  Double tmpDoubleValue;
                  Byte[] tmpDoubleBytes;
                  // BitConverter uses the machine's byte order in both calls, so the bit pattern
                  // round-trips unchanged; for example 0x3FF0000000000000 reads as 1.0.
                  tmpDoubleBytes = BitConverter.GetBytes(srcValue);
                  tmpDoubleValue = BitConverter.ToDouble(tmpDoubleBytes, 0);
                  // Patterns that decode to NaN or an infinity are rejected, and the constant
                  // stays an LWord.
                  if (!Double.IsNaN(tmpDoubleValue) && !Double.IsInfinity(tmpDoubleValue))
                  {
                     srcType = TypeClass.LReal;
                     return true;
                  }
               }
               break;

            default:
               return (destType == srcType); // Bei unbekannten Datentypen geht auch nur der direkte Vergleich.
         }

         // Any source type, time types included, becomes Bool when its raw value is exactly 0 or
         // 1. Other values reach the second switch, which has no Bool destination, so the result
         // is false. For example a DInt 1 turns into Bool, while a DInt 2 does not.
         if (destType == TypeClass.Bool)
         {
            if ((srcValue == 0) || (srcValue == 1))
            {
               srcType = TypeClass.Bool;
               return true;
            }
         }

         // Second pass, keyed on the source type. Each inner case checks that the value fits the
         // destination and, where widths differ, rewrites srcValue to the destination's width.
         // Source types not listed here, such as Date or Time, cannot be converted and end with
         // false.
         switch (srcType)
         {
            // An SInt is read from the low byte as a signed value.
            case TypeClass.SInt:
               switch (destType)
               {
                  case TypeClass.ULInt:
                  case TypeClass.USInt:
                  case TypeClass.UInt:
                  case TypeClass.UDInt:
                     // Negative SInt values cannot become unsigned. Non-negative ones keep their
                     // bits, so 5 stays 5.
                     if ((int)(sbyte)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;

                  // Byte accepts every SInt bit pattern unchanged, so -1 (0xFF) becomes Byte 0xFF.
                  case TypeClass.Byte:
                     srcType = destType;
                     break;

                  case TypeClass.Word:
                  case TypeClass.Int:
                  case TypeClass.DWord:
                  case TypeClass.DInt:
                  case TypeClass.Date:
                  case TypeClass.TimeOfDay:
                  case TypeClass.Time:
                     // The value is sign-extended to 32 bits, so a stored 0xFF (-1) becomes
                     // 0xFFFFFFFF for Int, Word, DWord and the rest. TimeOfDay alone refuses
                     // negative values.
                     if ((destType == TypeClass.TimeOfDay) && ((int)(sbyte)(srcValue) < 0))
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (UInt32)(sbyte)(srcValue);
                     break;

                  case TypeClass.LInt:
                  case TypeClass.LWord:
                  case TypeClass.LTime:
                  case TypeClass.LTimeOfDay:
                  case TypeClass.LDT:
                     // Same as above at 64 bits: -1 becomes 0xFFFFFFFFFFFFFFFF. LTimeOfDay alone
                     // refuses negative values.
                     if ((destType == TypeClass.LTimeOfDay) && ((int)(sbyte)(srcValue) < 0))
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (UInt64)(sbyte)(srcValue);
                     break;

                  default:
                     break;
               }
               break;

            // Int and DInt are both read from the low 32 bits as a signed int, so they share one
            // set of range checks.
            case TypeClass.Int:
            case TypeClass.DInt:
               switch (destType)
               {
                  case TypeClass.USInt:
                     // Accepts 0..255 and keeps only the low byte.
                     if ((int)(srcValue) > 255)
                     {
                        break;
                     }
                     if ((int)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (byte)(sbyte)(int)(srcValue);
                     break;
                  case TypeClass.Byte:
                     // Byte takes -128..255, so negative values are stored as their
                     // two's-complement byte: -1 becomes 0xFF, while 200 stays 0xC8.
                     if ((int)(srcValue) > 255)
                     {
                        break;
                     }
                     if ((int)(srcValue) < -128)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (byte)(sbyte)(int)(srcValue);
                     break;
                  case TypeClass.SInt:
                     // The range is -128..127, and the value is cut to its low byte, so -2 is
                     // stored as 0xFE.
                     if ((int)(srcValue) > 127)
                     {
                        break;
                     }
                     if ((int)(srcValue) < -128)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (byte)(sbyte)(int)(srcValue);
                     break;
                  case TypeClass.UInt:
                     // The range is 0..65535, and the value is left as it is.
                     if ((int)(srcValue) > 65535)
                     {
                        break;
                     }
                     if ((int)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.Word:
                  case TypeClass.Date:
                     // Word and Date take -32768..65535 and keep the 32-bit pattern unchanged.
                     if ((int)(srcValue) > 65535)
                     {
                        break;
                     }
                     if ((int)(srcValue) < -32768)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.Int:
                     if ((int)(srcValue) > 32767)
                     {
                        break;
                     }
                     if ((int)(srcValue) < -32768)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.UDInt:
                     // Only the sign is checked, since any non-negative int fits UDInt.
                     if ((int)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.TimeOfDay:
                     // The full unsigned 64-bit value is compared. A negative int therefore reads
                     // as a large unsigned number and is rejected, along with every value at or
                     // above 86400000.
                     if ((double)(srcValue) >= 86400000.0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  // These 32-bit targets take every value unchanged.
                  case TypeClass.DWord:
                  case TypeClass.DInt:
                  case TypeClass.Time:
                     srcType = destType;
                     break;
                  case TypeClass.ULInt:
                     // ULInt refuses only negative values, and the value is not widened.
                     if ((int)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.LInt:
                  case TypeClass.LWord:
                  case TypeClass.LTime:
                  case TypeClass.LTimeOfDay:
                  case TypeClass.LDT:
                     // The 32-bit value is sign-extended to 64 bits, so -5 becomes
                     // 0xFFFFFFFFFFFFFFFB. LTimeOfDay refuses negative values.
                     if ((destType == TypeClass.LTimeOfDay) && ((int)(srcValue) < 0))
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (UInt64)(int)(srcValue);
                     break;
                  default:
                     break;
               }
               break;

            // LInt reads all 64 bits as signed. Narrower targets get a range check, and the value
            // is then truncated to the target's width.
            case TypeClass.LInt:
               switch (destType)
               {
                  case TypeClass.USInt:
                     if ((Int64)(srcValue) > 255)
                     {
                        break;
                     }
                     if ((Int64)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     // After the 0..255 check, only the low byte is kept.
                     srcValue = (byte)(sbyte)(srcValue);
                     break;
                  case TypeClass.Byte:
                     if ((Int64)(srcValue) > 255)
                     {
                        break;
                     }
                     // The range is -128..255, stored as a byte, so -128 becomes 0x80.
                     if ((Int64)(srcValue) < -128)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (byte)(sbyte)(srcValue);
                     break;
                  case TypeClass.SInt:
                     if ((Int64)(srcValue) > 127)
                     {
                        break;
                     }
                     if ((Int64)(srcValue) < -128)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (byte)(sbyte)(srcValue);
                     break;
                  case TypeClass.UInt:
                     if ((Int64)(srcValue) > 65535)
                     {
                        break;
                     }
                     if ((Int64)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     // The value is truncated to 32 bits; the range check already ensures it fits
                     // 16 bits.
                     srcValue = (UInt32)(int)(srcValue);
                     break;
                  case TypeClass.Word:
                  case TypeClass.Date:
                     if ((Int64)(srcValue) > 65535)
                     {
                        break;
                     }
                     if ((Int64)(srcValue) < -32768)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (UInt32)(int)(srcValue);
                     break;
                  case TypeClass.Int:
                     if ((Int64)(srcValue) > 32767)
                     {
                        break;
                     }
                     if ((Int64)(srcValue) < -32768)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (UInt32)(int)(srcValue);
                     break;
                  case TypeClass.UDInt:
                     // The range is 0..4294967295, and the low 32 bits are kept.
                     if ((Int64)(srcValue) > 4294967295)
                     {
                        break;
                     }
                     if ((Int64)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (UInt32)(int)(srcValue);
                     break;
                  case TypeClass.TimeOfDay:
                     // As in the DInt branch, a negative LInt reads as a huge unsigned value and
                     // is rejected.
                     if ((double)(srcValue) >= 86400000.0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.DWord:
                  case TypeClass.Time:
                     // The range is -2147483648..4294967295, so -1 becomes 0xFFFFFFFF.
                     if ((Int64)(srcValue) > 4294967295)
                     {
                        break;
                     }
                     if ((Int64)(srcValue) < -2147483648)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (UInt32)(int)(srcValue);
                     break;
                  case TypeClass.DInt:
                     if ((Int64)(srcValue) > 2147483647)
                     {
                        break;
                     }
                     if ((Int64)(srcValue) < -2147483648)
                     {
                        break;
                     }
                     srcType = destType;
                     srcValue = (UInt32)(int)(srcValue);
                     break;
                  case TypeClass.ULInt:
                     if ((Int64)(srcValue) < 0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.LTimeOfDay:
                     // The unsigned value must stay below 86400000000000, so negative LInt values
                     // fail this test too.
                     if ((double)(srcValue) >= 86400000000000.0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  // 64-bit targets keep every LInt pattern, so -1 stays 0xFFFFFFFFFFFFFFFF.
                  case TypeClass.LWord:
                  case TypeClass.LTime:
                  case TypeClass.LDT:
                     srcType = destType;
                     break;
                  default:
                     break;
               }
               break;

            // Unsigned and bit-string sources are read as unsigned 64-bit values, so only upper
            // bounds apply. The value is never rewritten in this group, and any bits above the
            // source's width count toward the comparison.
            case TypeClass.USInt:
            case TypeClass.Byte:
            case TypeClass.UInt:
            case TypeClass.Word:
            case TypeClass.UDInt:
            case TypeClass.DWord:
            case TypeClass.ULInt:
            case TypeClass.LWord:
               switch (destType)
               {
                  case TypeClass.SInt:
                     if ((UInt64)(srcValue) > 255)
                     {
                        break;
                     }
                     // The effective limit for SInt is 127; values 128..255 are refused.
                     if ((UInt64)(srcValue) > 127)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.Byte:
                  case TypeClass.USInt:
                     if ((UInt64)(srcValue) > 255)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.Int:
                     if ((UInt64)(srcValue) > 65535)
                     {
                        break;
                     }
                     // The effective range for Int is 0..32767.
                     if ((UInt64)(srcValue) > 32767)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.Word:
                  case TypeClass.Date:
                  case TypeClass.UInt:
                     if ((UInt64)(srcValue) > 65535)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.DInt:
                     if ((UInt64)(srcValue) > 4294967295)
                     {
                        break;
                     }
                     // The effective range for DInt is 0..2147483647, so a DWord 16#80000000 is
                     // refused.
                     if ((UInt64)(srcValue) > 2147483647)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.TimeOfDay:
                     if ((double)(srcValue) >= 86400000.0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.DWord:
                  case TypeClass.Time:
                  case TypeClass.UDInt:
                     if ((UInt64)(srcValue) > 4294967295)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.LInt:
                     if ((UInt64)(srcValue) > 18446744073709551615)
                     {
                        break;
                     }
                     // The effective limit is 9223372036854775807, so larger ULInt or LWord values
                     // cannot become LInt.
                     if ((UInt64)(srcValue) > 9223372036854775807UL)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  case TypeClass.LTimeOfDay:
                     if ((double)(srcValue) >= 86400000000000.0)
                     {
                        break;
                     }
                     srcType = destType;
                     break;
                  // Every 64-bit pattern is accepted here.
                  case TypeClass.ULInt:
                  case TypeClass.LWord:
                  case TypeClass.LTime:
                  case TypeClass.LDT:
                     srcType = destType;
                     break;

                  default:
                     break;
               }
               break;

            default:
               break;
         }
         // True exactly when one of the branches above relabeled srcType to the destination.
         return (srcType == destType);
      }

      /// <summary>
      /// Takes the parsed constant in initInfo as expectedType where CastToExpectedType allows it
      /// and the constant keeps its signedness, as the declaration's initial values are fixed up;
      /// otherwise initInfo stays as it is.
      /// </summary>
      public static void UpgradeToDestType(IInitInfo initInfo, TypeClass expectedType)
      {
         // Nothing to do when the types already match, so the cast and the signedness test are
         // skipped.
         if (initInfo.DataType == expectedType)
         {
            return;
         }
         // Works on local copies, so initInfo is written only after both tests pass.
         UInt64 value = initInfo.Value64;
         TypeClass type = initInfo.DataType;
         bool wasSigned = IsSignedType(type);
         // The cast must succeed, and IsSignedType must give the same answer before and after. If
         // either test fails, the constant keeps its original type and value.
         if (CastToExpectedType(ref value, ref type, expectedType) && wasSigned == IsSignedType(type))
         {
            // Type and value are replaced together, so initInfo never ends up with a new type over
            // an old value.
            initInfo.DataType = type;
            initInfo.Value64 = value;
         }
      }

      #region IParserUtilitiesInternal Members

      /// <summary>
      /// Fixed-format parsing is tried first. The general parser is used only when
      /// ParseStandardValue returns null, which happens for an empty string, an unrecognised format
      /// or an expected type it does not handle.
      /// </summary>
      bool IParserUtilities.InitValue(String valueString, TypeClass expectedType, out IInitInfo initValue)
      {
         initValue = ParseStandardValue(valueString, expectedType);
         if (initValue != null)
         {
            return true;
         }

         // initValue is overwritten through the parser's out parameter, so the null from the first
         // attempt is not what the caller sees.
         return InitValueParser().InitValue(valueString, expectedType, out initValue, false);
      }

      #endregion

      #region Private methods

      /// <summary>
      /// Creates the parser on first use and caches it, so later calls reuse the same instance.
      /// </summary>
      private Parser InitValueParser()
      {
         if (m_InitValueParser == null)
         {
            // WorkingContext is copied only at creation; later calls return the cached parser
            // without updating it.
            m_InitValueParser = new Parser(AwlStatement.Mnemonic, true) { WorkingContext = WorkingContext };
         }

         return m_InitValueParser;
      }

      /// <summary>
      /// This function will parse standard values such as W#16#1234 as values of the expected type.
      /// </summary>
      public static IInitInfo ParseStandardValue(String valueString, TypeClass expectedType)
      {
         // Null or empty input yields null, which makes InitValue fall back to the general parser.
         if (String.IsNullOrEmpty(valueString))
            return null;

         // Each supported type accepts only its own literal forms. Types without a case here, such
         // as real or time types, return null.
         switch (expectedType)
         {
            case TypeClass.SInt:
               {
                  SByte result;
                  // Decimal types use the standard TryParse with the current culture, so
                  // out-of-range text fails and gives null; for example "200" is no SInt.
                  if (SByte.TryParse(valueString, out result))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.SInt;
                     pi.SIntValue = result;
                     pi.ConstantFormat = Format.DEC;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.USInt:
               {
                  Byte result;
                  if (Byte.TryParse(valueString, out result))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.USInt;
                     pi.USIntValue = result;
                     // Unsigned decimal types are marked DEC_US, signed ones DEC.
                     pi.ConstantFormat = Format.DEC_US;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.Int:
               {
                  Int16 result;
                  if (Int16.TryParse(valueString, out result))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.Int;
                     // Int is stored through DintVal, the same field used for DInt.
                     pi.DintVal = result;
                     pi.ConstantFormat = Format.DEC;
                     return (pi);
                  }
                  return (null);

               }
            case TypeClass.UInt:
               {
                  UInt16 result;
                  if (UInt16.TryParse(valueString, out result))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.UInt;
                     // UInt is stored through UDintVal, like UDInt and DWord.
                     pi.UDintVal = result;
                     pi.ConstantFormat = Format.DEC_US;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.DInt:
               {
                  Int32 result;
                  if (Int32.TryParse(valueString, out result))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.DInt;
                     pi.DintVal = result;
                     pi.ConstantFormat = Format.DEC;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.UDInt:
               {
                  UInt32 result;
                  if (UInt32.TryParse(valueString, out result))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.UDInt;
                     pi.UDintVal = result;
                     pi.ConstantFormat = Format.DEC_US;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.LInt:
               {
                  Int64 result;
                  if (Int64.TryParse(valueString, out result))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.LInt;
                     pi.LIntVal = result;
                     pi.ConstantFormat = Format.DEC;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.ULInt:
               {
                  UInt64 result;
                  if (UInt64.TryParse(valueString, out result))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.ULInt;
                     // ULInt is stored through LWordVal.
                     pi.LWordVal = result;
                     pi.ConstantFormat = Format.DEC_US;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.Byte:
               {
                  Byte result;
                  // A bare "16#" prefix gives a hex constant without the NumeralType flag, while
                  // the typed prefix sets NumeralType. A "16#" string whose digits fail to parse
                  // returns null without trying the other form.
                  if (valueString.StartsWith("16#", StringComparison.Ordinal))
                  {
                     // HexNumber accepts hex digits only, with no sign or 0x. So "16#FF" gives
                     // 255, while "16#1FF" overflows a byte and gives null.
                     if (Byte.TryParse(valueString.Substring(3), NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out result))
                     {
                        ParserInitInfo pi = new ParserInitInfo();
                        pi.DataType = TypeClass.Byte;
                        pi.ByteValue = result;
                        pi.ConstantFormat = Format.HEX;
                        return (pi);
                     }
                  }
                  else if ((valueString.StartsWith("B#16#", StringComparison.Ordinal)) && (Byte.TryParse(
                       valueString.Substring(5), NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out result)))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.Byte;
                     pi.ByteValue = result;
                     pi.ConstantFormat = Format.HEX;
                     pi.ConstantFormatFlags = FormatFlags.NumeralType;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.Word:
               {
                  UInt16 result;
                  // Same two forms as Byte with a 16-bit range; "16#FFFF" is the largest value
                  // accepted.
                  if (valueString.StartsWith("16#", StringComparison.Ordinal))
                  {
                     if (UInt16.TryParse(valueString.Substring(3), NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out result))
                     {
                        ParserInitInfo pi = new ParserInitInfo();
                        pi.DataType = TypeClass.Word;
                        pi.UIntVal = result;
                        pi.ConstantFormat = Format.HEX;
                        return (pi);
                     }
                  }
                  else if ((valueString.StartsWith("W#16#", StringComparison.Ordinal)) && (UInt16.TryParse(
                       valueString.Substring(5), NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out result)))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.Word;
                     pi.UIntVal = result;
                     pi.ConstantFormat = Format.HEX;
                     pi.ConstantFormatFlags = FormatFlags.NumeralType;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.DWord:
               {
                  UInt32 result;
                  // Same two forms with a 32-bit range; "DW#16#FF" gives DWord 255 with
                  // NumeralType set.
                  if (valueString.StartsWith("16#", StringComparison.Ordinal))
                  {
                     if (UInt32.TryParse(valueString.Substring(3), NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out result))
                     {
                        ParserInitInfo pi = new ParserInitInfo();
                        pi.DataType = TypeClass.DWord;
                        pi.UDintVal = result;
                        pi.ConstantFormat = Format.HEX;
                        return (pi);
                     }
                  }
                  else if ((valueString.StartsWith("DW#16#", StringComparison.Ordinal)) && (UInt32.TryParse(
                       valueString.Substring(6), NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out result)))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.DWord;
                     pi.UDintVal = result;
                     pi.ConstantFormat = Format.HEX;
                     pi.ConstantFormatFlags = FormatFlags.NumeralType;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.LWord:
               {
                  UInt64 result;
                  if (valueString.StartsWith("16#", StringComparison.Ordinal))
                  {
                     if (UInt64.TryParse(valueString.Substring(3), NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out result))
                     {
                        ParserInitInfo pi = new ParserInitInfo();
                        pi.DataType = TypeClass.LWord;
                        // LWord is stored through Value64 directly.
                        pi.Value64 = result;
                        pi.ConstantFormat = Format.HEX;
                        return (pi);
                     }

                  }
                  else if ((valueString.StartsWith("LW#16#", StringComparison.Ordinal)) && (UInt64.TryParse(
                       valueString.Substring(6), NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out result)))
                  {
                     ParserInitInfo pi = new ParserInitInfo();
                     pi.DataType = TypeClass.LWord;
                     pi.Value64 = result;
                     pi.ConstantFormat = Format.HEX;
                     pi.ConstantFormatFlags = FormatFlags.NumeralType;
                     return (pi);
                  }
                  return (null);
               }
            case TypeClass.Bool:
               {
                  // The match is exact and case-sensitive, so only the listed spellings are
                  // recognised; "True" or " 1" give null.
                  switch (valueString)
                  {
                     case "true":
                     case "TRUE":
                        {
                           ParserInitInfo pi = new ParserInitInfo();
                           pi.DataType = TypeClass.Bool;
                           pi.BoolValue = true;
                           // Word forms are marked Format.Bool and digit forms Format.DEC, which
                           // keeps the two notations apart.
                           pi.ConstantFormat = Format.Bool;
                           return (pi);
                        }
                     case "1":
                        {
                           ParserInitInfo pi = new ParserInitInfo();
                           pi.DataType = TypeClass.Bool;
                           pi.BoolValue = true;
                           pi.ConstantFormat = Format.DEC;
                           return (pi);
                        }
                     case "false":
                     case "FALSE":
                        {
                           ParserInitInfo pi = new ParserInitInfo();
                           pi.DataType = TypeClass.Bool;
                           pi.BoolValue = false;
                           pi.ConstantFormat = Format.Bool;
                           return (pi);
                        }
                     case "0":
                        {
                           ParserInitInfo pi = new ParserInitInfo();
                           pi.DataType = TypeClass.Bool;
                           pi.BoolValue = false;
                           pi.ConstantFormat = Format.DEC;
                           return (pi);
                        }
                     default:
                        break;
                  }
                  // Unmatched Bool text leaves the switch and reaches the final null.
                  break;
               }
            default:
               break;
         }
         return (null);
      }

      #endregion
   }
}
