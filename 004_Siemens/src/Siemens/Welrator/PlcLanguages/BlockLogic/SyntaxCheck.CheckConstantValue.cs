/*
 * Checks whether a constant operand fits the type of the pin it is wired to, as part of the block
 * syntax check. CheckConstantValue first switches on the pin type to range-check the value and to
 * flag constant types or formats the pin cannot take. It then runs cross-checks keyed on the
 * constant's own type or notation. Last, it falls back to requiring identical pin and constant
 * types unless a case marked the constant as acceptable. The result is true with an empty
 * ErrorInfo, or false with an ErrorInfo holding the uid, an error code and two message arguments.
 * It reads the instance flag m_IecTypecheckInFLG and static limits defined elsewhere in the
 * partial class.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ConstantValueHandling = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;



namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Syntax check class.
	/// </summary>
	public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
	{
		/// <summary>
		/// Range checks compare val, the constant as a double; the 64-bit cases also consult
		/// valLong and valUlong. identType and identFormat describe the constant, and pinType
		/// describes the pin. The original types are used only in error messages. valueInit is a
		/// by-value parameter, so setting it only affects this call. When it is true and verify is
		/// true, the final type-equality check is skipped, which is how a case accepts a constant
		/// of a different type.
		/// </summary>
		private bool CheckConstantValue(int uid, double val, long valLong, ulong valUlong, bool valueInit, TypeClass pinType, TypeClass identType,
			OperandWidth identWidth, ConstantValueHandling.Format identFormat, bool checkTimeOnIECTimer, bool isNullPointer,
			TypeClass originalIdentType, TypeClass originalPinType, out ErrorInfo errorInfo)
		{
			bool returnValue = true;
			// Slot 0 and slot 1 hold the message arguments: the lower and upper bound for a range
			// error, or the constant's and pin's original types for a mismatch.
			object[] vals = new object[2];
			// Range failures overwrite this with ConstantValueOutOfRange; every mismatch path sets
			// RuleTypeMismatch again explicitly.
			BlockLogicError error = BlockLogicError.RuleTypeMismatch;
			// Cases set verify to false to force the final exact-type comparison whatever
			// valueInit says.
			bool verify = true;
			// Deferred flag: it is turned into a RuleTypeMismatch after the switch. It replaces
			// any range error already recorded, and the message then shows types instead of
			// bounds.
			bool wrongValueType = false;

			switch (pinType)
			{
				// Only 0 or 1 is accepted when the constant is not floating point; for example,
				// val 2 fails with bounds 0 and 1. Real constants skip this check here but are
				// rejected later, because Bool is not a floating-point pin.
				case TypeClass.Bool:
					if (identType != TypeClass.Real
						&& identType != TypeClass.LReal)
					{
						if ((val < 0.0) || (val > 1.0))
						{
							vals.SetValue(0, 0);
							vals.SetValue(1, 1);
							error = BlockLogicError.ConstantValueOutOfRange;
							returnValue = false;
						}
					}

					// This check is not chained with else, so a string constant that is also out
					// of range ends up reported as a type mismatch, not as a range error.
					if (identType is TypeClass.String
						or TypeClass.WString)
					{
						wrongValueType = true;
					}
					break;

				// Signed byte range -128..127. Character-string constants fit only when they
				// occupy a Byte and the IEC type check flag is off.
				case TypeClass.SInt:
					if ((val < sbyte.MinValue) || (val > sbyte.MaxValue))
					{
						vals.SetValue(sbyte.MinValue, 0);
						vals.SetValue(sbyte.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (m_IecTypecheckInFLG || identWidth != OperandWidth.Byte)
						{
							wrongValueType = true;
						}
					}
					break;

				// The comparison lets values from -128 to 255 pass, while the message reports the
				// hex range 16#0..16#FF. A Char constant is accepted through valueInit even though
				// the types differ.
				case TypeClass.Byte:
					if ((val < sbyte.MinValue) || (val > byte.MaxValue))
					{
						vals.SetValue("16#0", 0);
						vals.SetValue("16#FF", 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType == TypeClass.Char)
					{
						valueInit = true;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (identWidth != OperandWidth.Byte)
						{
							wrongValueType = true;
						}
					}
					break;

				// Unsigned byte range 0..255, with the same string rule as SInt.
				case TypeClass.USInt:
					if (val < 0 || val > byte.MaxValue)
					{
						vals.SetValue((byte)0, 0);
						vals.SetValue(byte.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (m_IecTypecheckInFLG || identWidth != OperandWidth.Byte)
						{
							wrongValueType = true;
						}
					}
					break;

				// Char pins take 0..255. String constants must occupy a Byte, and the IEC flag is
				// not consulted here.
				case TypeClass.Char:
					if ((val < 0) || (val > byte.MaxValue))
					{
						vals.SetValue((byte)0, 0);
						vals.SetValue(byte.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (identWidth != OperandWidth.Byte)
						{
							wrongValueType = true;
						}
					}
					break;

				// 16-bit signed range. String constants must be Word wide and are refused while
				// the IEC flag is set.
				case TypeClass.Int:
					if ((val < short.MinValue) || (val > short.MaxValue))
					{
						vals.SetValue(short.MinValue, 0);
						vals.SetValue(short.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (m_IecTypecheckInFLG || identWidth != OperandWidth.Word)
						{
							wrongValueType = true;
						}
					}
					break;

				// The comparison accepts -32768..65535, and the message shows 16#0..16#FFFF. WChar
				// and Date constants are accepted through valueInit.
				case TypeClass.Word:
					if ((val < short.MinValue) || (val > ushort.MaxValue))
					{
						vals.SetValue("16#0", 0);
						vals.SetValue("16#FFFF", 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType == TypeClass.WChar)
					{
						valueInit = true;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (identWidth != OperandWidth.Word)
						{
							wrongValueType = true;
						}
					}
					else if (identType == TypeClass.Date)
					{
						valueInit = true;
					}
					break;

				// Unsigned 16-bit range; Date constants are accepted through valueInit.
				case TypeClass.UInt:
					if ((val < 0) || (val > ushort.MaxValue))
					{
						vals.SetValue((ushort)0, 0);
						vals.SetValue(ushort.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (m_IecTypecheckInFLG || identWidth != OperandWidth.Word)
						{
							wrongValueType = true;
						}
					}
					else if (identType == TypeClass.Date)
					{
						valueInit = true;
					}
					break;

				// The upper limit compared is 0xD7FF, while the message formats s_MaxWCharValue as
				// uppercase hex via ToString("X"). Char-notation constants fit only when typed
				// Word, Char or WChar, and only Char sets valueInit.
				case TypeClass.WChar:
					if ((val < 0) || (val > 0xD7FF))
					{
						vals.SetValue((ushort)0, 0);
						vals.SetValue(s_MaxWCharValue.ToString("X"), 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identFormat == ConstantValueHandling.Format.Char)
					{
						if (identType != TypeClass.Word
							&& identType != TypeClass.Char
							&& identType != TypeClass.WChar)
						{
							wrongValueType = true;
						}
						else if (identType == TypeClass.Char)
						{
							valueInit = true;
						}
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (m_IecTypecheckInFLG || identWidth != OperandWidth.Byte)
						{
							wrongValueType = true;
						}
					}
					break;

				// Date pins take 0..65535. A constant of another type is accepted only in Hex,
				// ComTime or ComTimeIEC notation; even then the final equality check still applies
				// unless valueInit was passed in true.
				case TypeClass.Date:
					if ((val < 0) || (val > ushort.MaxValue))
					{
						vals.SetValue((ushort)0, 0);
						vals.SetValue(ushort.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType != TypeClass.Date
						&& identFormat != ConstantValueHandling.Format.Hex
						&& identFormat != ConstantValueHandling.Format.ComTimeIEC
						&& identFormat != ConstantValueHandling.Format.ComTime)
					{
						wrongValueType = true;
					}
					break;

				// A non-S5Time constant is allowed only in Hex notation.
				case TypeClass.S5Time:
					if ((val < 0) || (val > ushort.MaxValue))
					{
						vals.SetValue((ushort)0, 0);
						vals.SetValue(ushort.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType != TypeClass.S5Time
						&& identFormat != ConstantValueHandling.Format.Hex)
					{
						wrongValueType = true;
					}
					break;

				// 32-bit signed range; string constants must be DWord wide and are refused under
				// the IEC flag.
				case TypeClass.DInt:
					if ((val < int.MinValue) || (val > int.MaxValue))
					{
						vals.SetValue(int.MinValue, 0);
						vals.SetValue(int.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (m_IecTypecheckInFLG || identWidth != OperandWidth.DWord)
						{
							wrongValueType = true;
						}
					}
					break;

				// Time values are 32-bit millisecond counts, shown in the messages as T# literals.
				// When the value targets an IEC timer, negative durations are refused, so the
				// lower bound becomes T#0D_0H_0M_0S_0MS.
				case TypeClass.Time:
                    {
						if (checkTimeOnIECTimer)
                        {
							// value is checked against IEC timer to correctly map value 
							// into a time in IEC Timers
							if ((val < 0) ||
								(val > int.MaxValue))
							{
								vals.SetValue("T#0D_0H_0M_0S_0MS", 0);
								vals.SetValue("T#24D_20H_31M_23S_647MS", 1);
								error = BlockLogicError.ConstantValueOutOfRange;
								returnValue = false;
							}
						}
						else
						{
							if ((val < int.MinValue) || (val > int.MaxValue))
							{
								vals.SetValue("T#-24D_20H_31M_23S_648MS", 0);
								vals.SetValue("T#24D_20H_31M_23S_647MS", 1);
								error = BlockLogicError.ConstantValueOutOfRange;
								returnValue = false;
							}
						}
						// Time and LTime constants need no notation check; any other constant type
						// must be written in Hex, ComTimeIEC or ComTime notation.
						if (identType is TypeClass.Time
							or TypeClass.LTime)
						{

						}
						else if ((identFormat != ConstantValueHandling.Format.Hex) && (identFormat != ConstantValueHandling.Format.ComTimeIEC) && (identFormat != ConstantValueHandling.Format.ComTime))
						{
							wrongValueType = true;
						}
					}
					break;

				// The comparison accepts int.MinValue..uint.MaxValue, and the message shows
				// 16#0..16#FFFF_FFFF. TimeOfDay and Program_Delivered constants are accepted
				// through valueInit.
				case TypeClass.DWord:
					if ((val < int.MinValue) || (val > uint.MaxValue))
					{
						vals.SetValue("16#0", 0);
						vals.SetValue("16#FFFF_FFFF", 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (identWidth != OperandWidth.DWord)
						{
							wrongValueType = true;
						}
					}
					else if (identType == TypeClass.TimeOfDay)
					{
						valueInit = true;
					}
					else if (identType == TypeClass.Program_Delivered)
					{
						valueInit = true;
					}
					break;

				// Unsigned 32-bit range; TimeOfDay constants are accepted through valueInit.
				case TypeClass.UDInt:
					if ((val < 0) || (val > uint.MaxValue))
					{
						vals.SetValue((uint)0, 0);
						vals.SetValue(uint.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (m_IecTypecheckInFLG || identWidth != OperandWidth.DWord)
						{
							wrongValueType = true;
						}
					}
					else if (identType == TypeClass.TimeOfDay)
					{
						valueInit = true;
					}
					break;

				// A double outside the long range does not fail by itself; failure depends on the
				// valLong and valUlong conditions. For example, a valUlong of 9223372036854775808
				// exceeds long.MaxValue and gives the range error with long bounds.
				case TypeClass.LInt:
					if (val < long.MinValue || val > long.MaxValue)
                    {
						if (valLong < long.MinValue ||
							valLong > long.MaxValue ||
							(long)valUlong < long.MinValue ||
							valUlong > long.MaxValue
						)
						{
							vals.SetValue(long.MinValue, 0);
							vals.SetValue(long.MaxValue, 1);
							error = BlockLogicError.ConstantValueOutOfRange;
							returnValue = false;
						}
					}
                    else
                    {
						if (valLong < long.MinValue ||
                            valLong > long.MaxValue ||
							(long)valUlong < long.MinValue ||
							valUlong > long.MaxValue
						)
						{
							vals.SetValue(long.MinValue, 0);
							vals.SetValue(long.MaxValue, 1);
							error = BlockLogicError.ConstantValueOutOfRange;
							returnValue = false;
						}
						else if (identType is TypeClass.String
							or TypeClass.WString)
						{
							if (m_IecTypecheckInFLG || identWidth != OperandWidth.QWord)
							{
								wrongValueType = true;
							}
						}
						else if (identType == TypeClass.LDateAndTime)
						{
							wrongValueType = true;
						}
					}
					break;


                // For IEC timers the lower bound is 0. Here the cast of valUlong to long turns any
                // value above long.MaxValue negative, so such a value fails with bounds
                // 0..long.MaxValue.
                case TypeClass.LTime:
                    {
						if (checkTimeOnIECTimer)
						{
							if (val < 0 || val > long.MaxValue)
							{
								if (valLong < 0 ||
									valLong > long.MaxValue ||
									(long)valUlong < 0 ||
									valUlong > long.MaxValue
								)
								{
									vals.SetValue((ulong)0, 0);
									vals.SetValue(long.MaxValue, 1);
									error = BlockLogicError.ConstantValueOutOfRange;
									returnValue = false;
								}
							}
							else
							{
								if (valLong < 0 ||
									valLong > long.MaxValue ||
									(long)valUlong < 0 ||
									valUlong > long.MaxValue
								)
								{
									vals.SetValue((ulong)0, 0);
									vals.SetValue(long.MaxValue, 1);
									error = BlockLogicError.ConstantValueOutOfRange;
									returnValue = false;
								}
							}
						}
                        else
                        {
							// Without the IEC timer restriction, the full signed 64-bit range
							// applies, as for LInt.
							if (val < long.MinValue || val > long.MaxValue)
							{
								if (valLong < long.MinValue ||
									valLong > long.MaxValue ||
									(long)valUlong < long.MinValue ||
									valUlong > long.MaxValue
								)
								{
									vals.SetValue(long.MinValue, 0);
									vals.SetValue(long.MaxValue, 1);
									error = BlockLogicError.ConstantValueOutOfRange;
									returnValue = false;
								}
							}
							else
							{
								if (valLong < long.MinValue ||
									valLong > long.MaxValue ||
									(long)valUlong < long.MinValue ||
									valUlong > long.MaxValue
								)
								{ 
									vals.SetValue(long.MinValue, 0);
									vals.SetValue(long.MaxValue, 1);
									error = BlockLogicError.ConstantValueOutOfRange;
									returnValue = false;
								}
							}
						}

						// Same notation rule as for Time: only Time-family constants may skip Hex,
						// ComTimeIEC or ComTime notation.
						if (identType is TypeClass.LTime
							or TypeClass.Time)
                        {

                        }
						else if (identFormat != ConstantValueHandling.Format.Hex
							&& identFormat != ConstantValueHandling.Format.ComTimeIEC
							&& identFormat != ConstantValueHandling.Format.ComTime)
						{
							wrongValueType = true;
						}
					}
					break;

				// Range errors are reported with the hex bounds 16#0..16#FFFF_FFFF_FFFF_FFFF.
				case TypeClass.LWord:
					if (val < long.MinValue || val > ulong.MaxValue)
                    {
						if (valLong < long.MinValue ||
							valLong > long.MaxValue ||
							(long)valUlong < long.MinValue ||
							valUlong > ulong.MaxValue
						)
						{
							vals.SetValue("16#0", 0);
							vals.SetValue("16#FFFF_FFFF_FFFF_FFFF", 1);
							error = BlockLogicError.ConstantValueOutOfRange;
							returnValue = false;
						}
					}
                    else
                    {
						if (valLong < long.MinValue ||
							valLong > long.MaxValue ||
							(long)valUlong < long.MinValue ||
							valUlong > ulong.MaxValue
						)
						{
							vals.SetValue("16#0", 0);
							vals.SetValue("16#FFFF_FFFF_FFFF_FFFF", 1);
							error = BlockLogicError.ConstantValueOutOfRange;
							returnValue = false;
						}
						else if (identType is TypeClass.String
							or TypeClass.WString)
						{
							if (identWidth != OperandWidth.QWord)
							{
								wrongValueType = true;
							}
						}
						else if (identType is TypeClass.LTimeOfDay
							or TypeClass.LDateAndTime)
						{
							valueInit = true;
						}
					}
					break;

				// ULInt is checked only on the double; LTimeOfDay and LDateAndTime constants are
				// accepted through valueInit.
				case TypeClass.ULInt:
					if ((val < 0) || (val > ulong.MaxValue))
					{
						vals.SetValue((ulong)0, 0);
						vals.SetValue(ulong.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else if (identType is TypeClass.String
						or TypeClass.WString)
					{
						if (m_IecTypecheckInFLG || identWidth != OperandWidth.QWord)
						{
							wrongValueType = true;
						}
					}
					else if (identType is TypeClass.LTimeOfDay
						or TypeClass.LDateAndTime)
					{
						valueInit = true;
					}
					break;

				// A non-floating constant fits a Real pin only when given in Hex notation, which
				// is taken as the raw bit pattern. When that fails, the range check is skipped.
				case TypeClass.Real:
					switch (identType)
					{
						case TypeClass.Real:
						case TypeClass.LReal:
							break;
						default:
							if (identFormat != ConstantValueHandling.Format.Hex)
							{
								wrongValueType = true;
								break;
							}
							break;
					}
					if (wrongValueType)
					{
						break;
					}

					if (identFormat != ConstantValueHandling.Format.Hex)            // for a real constant value value == 0.0 is always ok contiary to what is checked in the next block. So it has to be explicitely checked here
					{
						if (val != 0.0)
						{
							// Out-of-range magnitudes report the interval on the value's own side
							// of zero; for example, -1e-40 yields -3.402823e+38..-1.175495e-38.
							// Hex notation skips the magnitude check entirely.
							if ((Math.Abs(val) < s_RealMin) || (Math.Abs(val) > s_RealMax))
							{
								if (val < 0.0)
								{
									vals.SetValue("-3.402823e+38", 0);
									vals.SetValue("-1.175495e-38", 1);
								}
								else
								{
									vals.SetValue("+1.175495e-38", 0);
									vals.SetValue("+3.402823e+38", 1);
								}
								error = BlockLogicError.ConstantValueOutOfRange;
								returnValue = false;
								break;
							}
						}
					}
					// Setting valueInit lets Real and LReal constants feed each other's pins past
					// the final equality check; for example, an LReal constant on a Real pin is
					// accepted.
					valueInit = true;
					break;

				// Same scheme as Real, using the double-precision limits s_LrealMin and
				// s_LrealMax.
				case TypeClass.LReal:
					switch (identType)
					{
						case TypeClass.Real:
						case TypeClass.LReal:
							break;
						default:
							if (identFormat != ConstantValueHandling.Format.Hex)
							{
								wrongValueType = true;
								break;
							}
							break;
					}
					if (wrongValueType)
					{
						break;
					}

					if (identFormat != ConstantValueHandling.Format.Hex)
					{
						if (val != 0.0)   // for a real constant value value == 0.0 is always ok contiary to what is checked in the next block. So it has to be explicitely checked here
						{
							if ((Math.Abs(val) < s_LrealMin) || (Math.Abs(val) > s_LrealMax))
							{
								if (val < 0.0)
								{
									vals.SetValue("-1.7976931348623158e+308", 0);
									vals.SetValue("-2.2250738585072014e-308", 1);
								}
								else
								{
									vals.SetValue("+2.2250738585072014e-308", 0);
									vals.SetValue("+1.7976931348623158e+308", 1);
								}
								error = BlockLogicError.ConstantValueOutOfRange;
								returnValue = false;
								break;
							}
						}
					}
					valueInit = true;
					break;

				// Only Char or String constants pass here. Since valueInit is not set, a Char
				// constant still fails the final equality check unless the caller passed valueInit
				// true.
				case TypeClass.String:
					switch (identType)
					{
						case TypeClass.Char:
						case TypeClass.String:
							break;
						default:
							wrongValueType = true;
							break;
					}
					break;

				// WString pins also admit WChar and WString constants, under the same final
				// equality rule.
				case TypeClass.WString:
					switch (identType)
					{
						case TypeClass.Char:
						case TypeClass.String:
						case TypeClass.WChar:
						case TypeClass.WString:
							break;
						default:
							wrongValueType = true;
							break;
					}
					break;

				// DateAndTime and DTL pins take only constants of exactly their own type.
				case TypeClass.DateAndTime:
					if (identType != TypeClass.DateAndTime)
					{
						wrongValueType = true;
					}
					break;

				case TypeClass.DTL:
					if (identType != TypeClass.DTL)
						wrongValueType = true;
					break;

				// When the double lies outside 0..2^63 and both valLong and valUlong are 0, the
				// value is reported out of range with bounds 0..ulong.MaxValue.
				case TypeClass.LDateAndTime:
					if (val < 0 || val > 0x8000_0000_0000_0000)
                    {
						if ((ulong)valLong < 0 ||
							valLong > long.MaxValue ||
							valUlong < 0 ||
							valUlong > ulong.MaxValue
						)
						{
							vals.SetValue((ulong)0, 0);
							vals.SetValue(ulong.MaxValue, 1);
							error = BlockLogicError.ConstantValueOutOfRange;
							returnValue = false;
						}
						else if (valLong == 0 && valUlong == 0)
                        {
							vals.SetValue((ulong)0, 0);
							vals.SetValue(ulong.MaxValue, 1);
							error = BlockLogicError.ConstantValueOutOfRange;
							returnValue = false;
						}
					}
					else
					{
						if ((ulong)valLong < 0 ||
							valLong > long.MaxValue ||
							valUlong < 0 ||
							valUlong > ulong.MaxValue
						)
						{
							vals.SetValue((ulong)0, 0);
							vals.SetValue(ulong.MaxValue, 1);
							error = BlockLogicError.ConstantValueOutOfRange;
							returnValue = false;
						}
						else if (identType != TypeClass.LDateAndTime
							&& identFormat != ConstantValueHandling.Format.Hex
							&& identFormat != ConstantValueHandling.Format.ComTimeIEC
							&& identFormat != ConstantValueHandling.Format.ComTime)
						{
							wrongValueType = true;
						}
					}
					break;

				// The bound is in nanoseconds; the upper bound in the message is the text
				// expression rather than a number.
				case TypeClass.LTimeOfDay:
					if ((val < 0) || (val > 86399999999999))     // 24 h * 60 * 60 * 1e9 ns - 1
					{
						vals.SetValue((ulong)0, 0);
						vals.SetValue("24 * 60 * 60 * 1e9 - 1", 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else
					{
						// TimeOfDay and LTimeOfDay constants pass without a notation rule and are
						// accepted through valueInit. Others need Hex, ComTimeIEC or ComTime
						// notation.
						switch (identType)
						{
							case TypeClass.TimeOfDay:
								break;
							case TypeClass.LTimeOfDay:
								break;

							default:
								if (identFormat != ConstantValueHandling.Format.Hex
									&& identFormat != ConstantValueHandling.Format.ComTimeIEC
									&& identFormat != ConstantValueHandling.Format.ComTime)
								{
									wrongValueType = true;
								}
								break;
						}
						if (identType == TypeClass.TimeOfDay || identType == TypeClass.LTimeOfDay)
						{
							valueInit = true;
						}
					}

					if (identType == TypeClass.TimeOfDay || identType == TypeClass.LTimeOfDay)
					{
						valueInit = true;
					}
					break;

				// The bound is in milliseconds. Only TimeOfDay constants are accepted through
				// valueInit; other types need a time or hex notation.
				case TypeClass.TimeOfDay:
					if ((val < 0) || (val > 86399999))     // 24 h * 60 * 60 * 1e3 ms - 1
					{
						vals.SetValue((uint)0, 0);
						vals.SetValue("24 * 60 * 60 * 1000 - 1", 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else
					{
						if (identType != TypeClass.TimeOfDay &&                                  
							identFormat != ConstantValueHandling.Format.Hex &&
							identFormat != ConstantValueHandling.Format.ComTimeIEC &&
							identFormat != ConstantValueHandling.Format.ComTime)
						{
							wrongValueType = true;
						}
						if (identType == TypeClass.TimeOfDay)
						{
							valueInit = true;
						}
					}
					break;

				// Each WString width bounds the code unit it can hold: 8-bit 0..0xFF, 16-bit
				// 0..0xFFFF, 32-bit 0..0xFFFFFFFF, 64-bit up to ulong.MaxValue. The constant must
				// be in String or Hex notation.
				case TypeClass.WString8:
					if ((val < 0x00) || (val > 0xFF))
					{
						vals.SetValue((byte)0, 0);
						vals.SetValue(byte.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else
					{
						if (identFormat != ConstantValueHandling.Format.String &&
							identFormat != ConstantValueHandling.Format.Hex)
						{
							wrongValueType = true;
						}
					}
					break;

				case TypeClass.WString16:
					if ((val < 0x0000) || (val > 0xFFFF))
					{
						vals.SetValue((ushort)0, 0);
						vals.SetValue(ushort.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else
					{
						// 16-bit units also accept the four-hex-digit wide character notation.
						if (identFormat != ConstantValueHandling.Format.String &&
							identFormat != ConstantValueHandling.Format.WChar_4HexDigits &&
							identFormat != ConstantValueHandling.Format.Hex)
						{
							wrongValueType = true;
						}
					}
					break;

				case TypeClass.WString32:
					if ((val < 0) || (val > 0xFFFFFFFF))
					{
						vals.SetValue((uint)0, 0);
						vals.SetValue(uint.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else
					{
						if (identFormat != ConstantValueHandling.Format.String &&
							identFormat != ConstantValueHandling.Format.Hex)
						{
							wrongValueType = true;
						}
					}
					break;

				case TypeClass.WString64:
					if ((val < 0) || (val > ulong.MaxValue))
					{
						vals.SetValue((ulong)0, 0);
						vals.SetValue(ulong.MaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else
					{
						if (identFormat != ConstantValueHandling.Format.String &&
							identFormat != ConstantValueHandling.Format.Hex)
						{
							wrongValueType = true;
						}
					}
					break;

				// Counter values are limited by the class's counter maximum. Non-counter constants
				// need Hex, four-hex-digit, ComTimeIEC or ComTime notation.
				case TypeClass.Counter:
					if ((val < 0) || (val > SimaticCounterMaxValue))
                    {
						vals.SetValue((ushort)0, 0);
						vals.SetValue(SimaticCounterMaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
                    else
                    {
						if (identType != TypeClass.Counter &&
							identFormat != ConstantValueHandling.Format.Hex &&
							identFormat != ConstantValueHandling.Format.WChar_4HexDigits &&
							identFormat != ConstantValueHandling.Format.ComTimeIEC &&
							identFormat != ConstantValueHandling.Format.ComTime)
						{
							wrongValueType = true;
						}
					}
					break;

				// The value is capped at TimerMaxValue. The constant's type must be integral,
				// unordered, unsigned or Timer, as decided by the IdentInfo predicates.
				case TypeClass.Timer:
					if ((val < 0) || (val > TimerMaxValue))
					{
						vals.SetValue((ushort)0, 0);
						vals.SetValue(TimerMaxValue, 1);
						error = BlockLogicError.ConstantValueOutOfRange;
						returnValue = false;
					}
					else
					{
						if (!IdentInfo.IsIntType(identType) &&
							!IdentInfo.IsUnorderedType(identType) &&
							!IdentInfo.IsUnsignedType(identType) &&
							identType != TypeClass.Timer)
						{
							wrongValueType = true;
						}
					}
					break;

				// In the reference-like cases below, verify stays false unless the constant type
				// is admissible. A false verify forces the final exact-type check, which then
				// reports the mismatch.
				case TypeClass.Object_Ref:
					{
						verify = false;
						if ((identType == TypeClass.Object_Ref) || (identType == TypeClass.Program_Delivered))
						{
							valueInit = true;
							verify = true;
						}
						break;
					}

				case TypeClass.POINTER:
					{
						verify = false;
						// Hardware operand types are first reduced to their base type, so any type
						// mapping to POINTER is accepted. A null-pointer constant is also
						// accepted.
						if (HWOperandTypeMapping.HWTypeToBaseType(identType) == TypeClass.POINTER || isNullPointer)
						{
							valueInit = true;
							verify = true;
						}
						break;
					}
				case TypeClass.VARIANT:
					{
						verify = false;
						if ((identType == TypeClass.Object_Ref) || (identType == TypeClass.Program_Delivered) || isNullPointer)
						{
							valueInit = true;
							verify = true;
						}
						break;
					}
				case TypeClass.VNum3_Ref:
					{
						verify = false;
						if ((identType == TypeClass.POINTER) || (identType == TypeClass.Object_Ref) || (identType == TypeClass.VARIANT) || isNullPointer)
						{
							valueInit = true;
							verify = true;
						}
						break;
					}
				// DiagTagID pins accept DWord constants.
				case TypeClass.DiagTagID:
					{
						verify = false;
						if (identType == TypeClass.DWord)
						{
							valueInit = true;
							verify = true;
						}
						break;
					}
				// Any other pin type accepts only a constant of the identical type, because verify
				// is false.
				default:
					{
						verify = false;
						break;
					}
			}

			// Second phase, run only when no range error was found: floating-point constants may
			// reach only Real or LReal pins. For example, a Real constant on an Int pin becomes a
			// mismatch.
			if (returnValue)
			{

				if (identType == TypeClass.Real || identType == TypeClass.LReal)
				{
					switch (pinType)
					{
						case TypeClass.Real:
							break;
						case TypeClass.LReal:
							break;

						default:
							wrongValueType = true;
							break;
					}
				}
			}

			// Cross-checks keyed on the constant's own type or notation. At most one branch
			// applies, in this order of precedence.
			if (returnValue && identType != TypeClass.Real && identType != TypeClass.LReal)
			{
				// Time constants fit Time, DWord or DInt pins; LTime constants fit LTime, LWord or
				// LInt pins; S5Time constants fit S5Time or Word pins.
				if (identType == TypeClass.Time)
				{
                    switch (pinType)
                    {
                        case TypeClass.Time:
                        case TypeClass.DWord:
                        case TypeClass.DInt:
                            break;

                        default:
                            wrongValueType = true;
							break;
                    }
                }
                else if (identType == TypeClass.LTime)
                {
                    switch (pinType)
                    {
                        case TypeClass.LTime:
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                            break;

                        default:
                            wrongValueType = true;
							break;
                    }
                }
                else if (identType == TypeClass.S5Time)
                {
                    switch (pinType)
                    {
                        case TypeClass.S5Time:
                        case TypeClass.Word:
							break;

                        default:
							wrongValueType = true;
							break;
                    }
                }
				else if (identFormat == ConstantValueHandling.Format.WChar_4HexDigits)
                {
					switch (pinType)
					{
						case TypeClass.Word:
						case TypeClass.WString16:
							break;
						default:
							wrongValueType = true;
							break;
					}
				}
				else if (identType == TypeClass.Counter)
                {
					if (pinType != TypeClass.Counter)
                    {
						wrongValueType = true;
					}
				}
				else if (identType == TypeClass.Timer)
                {
					if (pinType != TypeClass.Timer)
                    {
						wrongValueType = true;
					}
				}
				else if (identFormat == ConstantValueHandling.Format.Char)
                {
					if (pinType != identType && pinType != TypeClass.WChar)
					{
						wrongValueType = true;
					}
				}
				else if (identFormat == ConstantValueHandling.Format.String)
                {
					// String notation fits only the fixed-width WString pins. Otherwise the error
					// is raised here with the notation and the original pin type as arguments.
					switch (pinType)
					{
						case TypeClass.WString8:
						case TypeClass.WString16:
						case TypeClass.WString32:
						case TypeClass.WString64:
							break;

						default:
							{
								vals.SetValue(identFormat, 0);
								vals.SetValue(originalPinType, 1);

								error = BlockLogicError.RuleTypeMismatch;
								returnValue = false;
								// Clearing the flag keeps the notation and pin arguments in vals;
								// the mismatch block below would otherwise replace them with the
								// two types.
								wrongValueType = false; // since the following error is already triggered, we have to avoid the other error message
								break;
							}
					}
				}
			}

			// A pending type mismatch wins over everything else, including a range error recorded
			// by the Bool case.
			if (wrongValueType)
			{
				vals.SetValue(originalIdentType, 0);
				vals.SetValue(originalPinType, 1);
				error = BlockLogicError.RuleTypeMismatch;
				returnValue = false;
			}

            else if ((!valueInit & returnValue) || !verify)
            {
                // Fallback: reached when verify is false or nothing accepted the constant. The
                // comparison uses the possibly mapped types, while the message shows the
                // originals. For example, pin SInt, constant Int, val 5 and valueInit false gives
                // RuleTypeMismatch.
                if (pinType != identType)
                {
                    vals.SetValue(originalIdentType, 0);
                    vals.SetValue(originalPinType, 1);
                    error = BlockLogicError.RuleTypeMismatch;
                    returnValue = false;
                }                
            }

			if (returnValue)
			{
				// Success is reported as a default ErrorInfo, so callers always get a non-null
				// object.
				errorInfo = new ErrorInfo();
			}
			else
			{
				// Failure carries the uid, the last error code chosen, and the two message
				// arguments.
				errorInfo = new ErrorInfo(uid, error, vals);
			}

			return returnValue;
		}
	}
}
