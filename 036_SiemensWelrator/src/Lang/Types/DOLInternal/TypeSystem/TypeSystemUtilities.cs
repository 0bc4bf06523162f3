/*
 * Helpers that turn PLC type names and type classes into software type objects and runtime ids,
 * map block kinds to operand types and normalise timer and counter type names. Type creation goes
 * through the compatibility wrapper factory with a type class, a runtime id and a display name.
 * The id comes from RId2, or, for strings on newer language levels, from a packed bit layout.
 * Timer and counter names pass through one remapping routine, which returns the name to resolve by
 * and rewrites the caller's name into its display form.
 */
using System;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
	public static class TypeSystemUtilities
	{
		/// <summary>
		/// Returns null both when the name does not parse and when the target's edit attributes
		/// reject the parsed type.
		/// </summary>
		public static TypeClass? GetType(string name, VELVOTROInfo swTarget)
		{
			TypeClass resultTypeClass;
			if (OperandTypeUtilites.TryParse(name, out resultTypeClass) && swTarget.MDD.EditAttributes.IsSupported(resultTypeClass))
			{
				return resultTypeClass; 
			}
			return null;
		}

		public static ISplSwType CreateUndefOperandSoftwareType()
		{
			// Uses runtime id 0 and an empty name rather than an id derived through GetRId.
			return CreateType(TypeClass.Undef, 0, string.Empty);
		}


		public static ISplSwType CreateType(global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass op)
		{
			// The id comes from GetRId and the name from OperandTypeUtilites.AsString.
			return op.ToOperandSoftwareType();
		}

		public static ISplSwType CreateType(global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass op, uint rid, string typeName)
		{
			return SplTypes.GetCompatibilityWrapperFactory().CreateType(op, rid, typeName);
		}

		public static ISplSwType ToOperandSoftwareType(this TypeClass simpleType, bool isArray = false)
		{
			return CreateType(simpleType, (uint)simpleType.GetRId(isArray), OperandTypeUtilites.AsString(simpleType));
		}


		public static ISplSwType ToStringOperandSoftwareType(this TypeClass simpleType, uint bitSize,
			global::Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel targetLanguageLevel, bool isArray = false, bool isPointer = false,
			PlcLanguages.PLInternal.LocalStackStorageType lStackStorageType = PlcLanguages.PLInternal.LocalStackStorageType.Default)
		{
			int rid;
			// Only language levels above V2_R1 use the packed layout; older levels fall back to
			// GetRId, which ignores bitSize, isPointer and the storage type.
			if (targetLanguageLevel > global::Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel.V2_R1)
			{
				int lengthDecremented;
				switch (simpleType)
				{
					case TypeClass.String:
					{
						// The low byte holds the byte length minus 2. For example, bitSize 2048
						// gives 256 - 2 = 254 = 0xFE, so rid is 0x020A00FE. A bitSize below 16
						// gives a negative value, which the mask turns into 0xFF or 0xFE.
						lengthDecremented = (int)bitSize / 8 - 2;
						lengthDecremented &= 0xFF;
						rid = 0x020A0000 | lengthDecremented;
					}
					break;
					case TypeClass.WString:
					{
						// WString counts 16-bit characters in a 16-bit field. For example, bitSize
						// 4128 gives 258 - 2 = 256 = 0x0100, so rid is 0x020B0100.
						lengthDecremented = (int)bitSize / 16 - 2;
						lengthDecremented &= 0xFFFF;
						rid = 0x020B0000 | lengthDecremented;
					}
					break;
					default:
						throw new NotSupportedException("This function supports only String and WString");
				}

				// Flags sit above the length field: bit 20 marks an array, bit 21 a pointer, and
				// bits 22 and 23 the storage type.
				rid |= (isArray ? 1 : 0) << 20;
				rid |= (isPointer ? 1 : 0) << 21;
				rid |= (lStackStorageType == PlcLanguages.PLInternal.LocalStackStorageType.Optimized ? 1 : 0) << 22;
				// Optimized sets only bit 22, Standard sets bits 22 and 23, and Default leaves
				// both clear. For example, a String pointer with Standard storage adds 0x00200000
				// | 0x00C00000.
				rid |= (lStackStorageType == PlcLanguages.PLInternal.LocalStackStorageType.Standard ? 3 : 0) << 22;
				
			}
			else
			{
				rid = simpleType.GetRId(isArray);
			}

			return SplTypes.GetCompatibilityWrapperFactory()
				.CreateType(simpleType, (uint)rid, OperandTypeUtilites.AsString(simpleType));
		}

		public static int GetRId(this TypeClass simpleType, bool isArray = false)
		{
			// Classes rejected by IsUsable map to RId2.Undef without constructing an RId2.
			if (!simpleType.IsUsable())
			{
				return (int)RId2.Undef;
			}

			return (int)new RId2(simpleType, isArray);
		}

		private static bool IsUsable(this TypeClass ot)
		{
			switch (ot)
			{
				case TypeClass.Undef:
				case TypeClass.LDate:
				case TypeClass.LPeriod:
				case TypeClass.PeriodTime:
				case TypeClass.Timer:
				case TypeClass.Counter:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Unlike IsUsable, which rejects Timer and Counter, this also accepts the IEC, S5 and SFC
		/// variants.
		/// </summary>
		public static bool IsTimerOrCounter(this TypeClass ot)
		{
			switch (ot)
			{
				case TypeClass.Counter:
				case TypeClass.Timer:
				case TypeClass.IECCounter:
				case TypeClass.IECTimer:
				case TypeClass.S5Timer:
				case TypeClass.S5Counter:
				case TypeClass.SFC4STimer:
				case TypeClass.SFC4SCounter:
				case TypeClass.SFC12STimer:
				case TypeClass.SFC12SCounter:
					return true;
				default:
					return false;
			}
		}

		public static TypeClass BlockType2OperandType(this BlockClass blType,
			bool useMultiVariants = false)
		{
			// Without multi-variants, functions and function blocks map to the S7X classes.
			// Library maps to S7FC whatever the flag says, and unlisted block kinds give Undef.
			switch (blType)
			{
				case BlockClass.Func:
					return (useMultiVariants ? TypeClass.S7FC : TypeClass.S7XFC);
				case BlockClass.Fb:
					return (useMultiVariants ? TypeClass.S7FB : TypeClass.S7XFB);
				case BlockClass.XFb:
					return TypeClass.IECFB;
				case BlockClass.Obj:
					return TypeClass.Organization;
				case BlockClass.Db:
					return TypeClass.S7DB;
				case BlockClass.Dt:
					return TypeClass.TechDataBlock;
				case BlockClass.XDb:
					return TypeClass.S7XDB;
				case BlockClass.InstanceFb:
					return TypeClass.S7InstanceFB;
				case BlockClass.InstanceDb:
					return TypeClass.S7InstanceDB;
				case BlockClass.Library:
					return TypeClass.S7FC;
				case BlockClass.UserDb:
					return TypeClass.UDT;
				case BlockClass.Sdb:
					return TypeClass.SystemDataBlock;
				default:
					return TypeClass.Undef;
			}
		}

		/// <summary>
		/// Result of GetAliasType: the name as given, the name to resolve the type by, the
		/// normalised display name and the detected timer or counter kind.
		/// </summary>
		public struct AliasTypeInfo
		{
			public AliasTypeInfo(string originalName, string resolutionName, string displayName, TimerCounterType tct = TimerCounterType.Undef)
			{
				OriginalName = originalName;
				ResolutionName = resolutionName;
				DisplayName = displayName;
				Type = tct;
			}

			public string OriginalName { get; }
			public string ResolutionName { get; }
			public string DisplayName { get; }
			public TimerCounterType Type { get; }
		}

		/// <summary>
		/// Values returned by DetectTimerCounterType come from the leading letters of an
		/// upper-cased name; that method never returns the last two members.
		/// </summary>
		public enum TimerCounterType : byte
		{
			Undef = 0,
			CTU = 1,
			CTD = 2,
			CTUD = 3,
			TON = 4,
			TOF = 5,
			TONR = 6,
			TP = 7,
			// Members the callers name that this copy lacked.
			TIMER_COUNTER = 8,
			Type_NoTimerCounter = 9,
		}



		public static AliasTypeInfo GetAliasType(bool isClassicPlc, string typeName)
		{
			// Captured before the remap, because RemapTimerCounterTypesRef may overwrite typeName
			// with its display form.
			string originalName = typeName;
			var realName = RemapTimerCounterTypesRef(isClassicPlc, ref typeName, out var tct);
			return new AliasTypeInfo(originalName, realName, typeName, tct);
		}

		public static string PrepareTypeName(string typeName, bool isClassicPlc)
		{
			// Returns only the resolution name; the display name and the kind are discarded.
			return RemapTimerCounterTypesRef(isClassicPlc, ref typeName, out _);
		}

		private static string RemapTimerCounterTypesRef(bool isClassicPlc, ref string typeName, out TimerCounterType tct)
		{
			// All comparisons use this upper-cased copy, so matching ignores case; a null typeName
			// throws here.
			var ucType = typeName.ToUpperInvariant();

			// Classic PLCs strip one suffix and resolve by the bare instruction name. For example,
			// "ton_time" becomes "TON", and "TON" is both the result and the new typeName. Names
			// not in the list come back unchanged, in their original casing.
			if (isClassicPlc)
			{
				if (ucType.EndsWith("_SFB"))
				{
					// Replace removes every occurrence of the text, not only the trailing one.
					ucType = ucType.Replace("_SFB", null);
				}
				else if (ucType.EndsWith("_TIME") && ucType.StartsWith("T"))
				{
					ucType = ucType.Replace("_TIME", null);
				}
				else if (ucType.EndsWith(("_INT")) && ucType.StartsWith("CT"))
				{
					ucType = ucType.Replace(("_INT"), null);
				}
				// The kind is detected after stripping, so "TONX" is reported as TON even though
				// it falls outside the list and keeps its name.
				tct = DetectTimerCounterType(ucType);
				switch (ucType)
				{
					case "TON":
					case "TOF":
					case "CTU":
                    case "CTD":
					case "TP":
						
					case "TONR":
						
					case "CTUD":
						typeName = ucType;
						return ucType;
				}
				return typeName;
			}

			// On other PLCs, bare names map to IEC system types and get a default suffix for
			// display. For example, "ton" resolves to "IEC_TIMER" and displays as "TON_TIME", and
			// "ctu" resolves to "IEC_COUNTER" and displays as "CTU_INT".
			tct = DetectTimerCounterType(ucType);
			switch (ucType)
			{
				case "TON":
				case "TOF":
				case "TP":
				case "TONR":
					typeName = ucType + "_TIME";
					return "IEC_TIMER";
					
				case "TON_TIME":
				case "TOF_TIME":
				case "TP_TIME":
				case "TONR_TIME":
					typeName = ucType;
					return "IEC_TIMER";
				// Names with a suffix keep their upper-cased form and resolve by value width:
				// LTIME timers to IEC_LTIMER, and counters by integer type, such as "CTUD_DINT" to
				// IEC_DCOUNTER.
				case "TP_LTIME":
				case "TON_LTIME":
				case "TOF_LTIME":
				case "TONR_LTIME":
					typeName = ucType;
					return "IEC_LTIMER";
				
				case "CTU":
				case "CTD":
				case "CTUD":
					typeName = ucType + "_INT";
					return "IEC_COUNTER";
					
				case "CTUD_INT":
				case "CTU_INT":
				case "CTD_INT":
					typeName = ucType;
					return "IEC_COUNTER";
				case "CTU_SINT":
				case "CTD_SINT":
				case "CTUD_SINT":
					typeName = ucType;
					return "IEC_SCOUNTER";
				case "CTU_DINT":
				case "CTD_DINT":
				case "CTUD_DINT":
					typeName = ucType;
					return "IEC_DCOUNTER";
				case "CTU_LINT":
				case "CTD_LINT":
				case "CTUD_LINT":
					typeName = ucType;
					return "IEC_LCOUNTER";
				case "CTU_UINT":
				case "CTD_UINT":
				case "CTUD_UINT":
					typeName = ucType;
					return "IEC_UCOUNTER";
				case "CTU_USINT":
				case "CTD_USINT":
				case "CTUD_USINT":
					typeName = ucType;
					return "IEC_USCOUNTER";
				case "CTU_UDINT":
				case "CTD_UDINT":
				case "CTUD_UDINT":
					typeName = ucType;
					return "IEC_UDCOUNTER";
				case "CTU_ULINT":
				case "CTD_ULINT":
				case "CTUD_ULINT":
					typeName = ucType;
					return "IEC_ULCOUNTER";
			}
			// Unmatched names come back as given, and typeName keeps its original casing.
			return typeName;
		}

		private static TimerCounterType DetectTimerCounterType(string s)
		{
			// TONR is tested before TON, and CTUD before CTU, because the shorter prefix would
			// also match; otherwise "TONR_TIME" would be reported as TON.
			if (s.StartsWith("TONR", StringComparison.Ordinal))
				return TimerCounterType.TONR;
			if (s.StartsWith("TON", StringComparison.Ordinal))
				return TimerCounterType.TON;
			if (s.StartsWith("TOF", StringComparison.Ordinal))
				return TimerCounterType.TOF;
			if (s.StartsWith("TP", StringComparison.Ordinal))
				return TimerCounterType.TP;

			if (s.StartsWith("CTUD", StringComparison.Ordinal))
				return TimerCounterType.CTUD;
			if (s.StartsWith("CTU", StringComparison.Ordinal))
				return TimerCounterType.CTU;
			if (s.StartsWith("CTD", StringComparison.Ordinal))
				return TimerCounterType.CTD;
			
			return TimerCounterType.Undef;
		}

	}
}
