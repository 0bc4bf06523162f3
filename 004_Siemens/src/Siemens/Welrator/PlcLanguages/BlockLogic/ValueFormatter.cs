/*
 * Turns raw operand bits, read through an IValueReader, into PLC literal text such as 16#...,
 * T#..., DT#... or REF(...). The public Format overloads map the type to its base type and repack
 * or force to hex any reader wider than the type. They then check the requested format against the
 * allowed set for that type and dispatch to one of the nested static formatters. Each formatter
 * checks the bits through Utils and, when they are implausible or out of range, hands the reader
 * to HexFormatter, so hex is the fallback throughout. Two static tables keyed by base type drive
 * both the format lists offered to callers, whose first entry is the default, and the formats
 * accepted at format time. The mnemonic provider, symbol provider and encoding delegate are held
 * per instance and read only by the Any, Number, Reference and 8-bit text paths.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using Siemens.Automation.DomainModel;
	using Siemens.Welrator.Lang;
	using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.Common.Internal;
	using Siemens.Welrator.Lang.CrossReference.Interfaces;
	using Siemens.Welrator.Lang.MC7plus.External;
	using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
	using Siemens.Welrator.Lang.Platform.Interfaces;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
	using Siemens.Welrator.Lang.ValueFormatting;
	using Siemens.Welrator.PlcLanguages.TypeSystem;
	using ValueFormat = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format;

	/// <summary>
	///
	/// .:C#:.——————————————————————————————————————————————————————————————————————
	/// Class      : ValueFormatter
	/// Description: Responsible for Formatting operand values.
	///              It converts Operand value to String Value.
	///
	/// .________________________________________________________________________
	/// </summary>

	internal class ValueFormatter
		: IValueFormatter
		, IValueFormatterInternal
	{
		/// <summary>
		/// Wraps a fixed mnemonic in a ConstantMnemonicProvider, so area letters and counter
		/// prefixes always use that mnemonic; the chain then supplies a NullSymbolProvider.
		/// </summary>
		public ValueFormatter(Mnemonic mnemonic)
			: this(new ConstantMnemonicProvider(mnemonic))
		{
		}

		/// <summary>
		/// Chains to the full constructor with a NullSymbolProvider, so Poi and RefToOne values are
		/// rendered with whatever symbols that provider yields.
		/// </summary>
		public ValueFormatter(IMnemonicProvider mnemonicProvider)
			: this(mnemonicProvider, new NullSymbolProvider())
		{
		}

		/// <summary>
		/// Both providers are mandatory and are checked before any field is set, so a failed
		/// construction leaves no half-built formatter behind.
		/// </summary>
		public ValueFormatter(IMnemonicProvider mnemonicProvider, ISymbolProvider symbolProvider)
		{
			if (mnemonicProvider == null)
			{
				throw new ArgumentNullException(nameof(mnemonicProvider));
			}

			if (symbolProvider == null)
			{
				throw new ArgumentNullException(nameof(symbolProvider));
			}

			this.m_MnemonicProvider = mnemonicProvider;
			this.m_SymbolProvider = symbolProvider;
			// A delegate rather than a captured Encoding, so ParserUtilities.ProjectEncoding is
			// read anew on every Char, CharSeq or String call and a later change of project
			// encoding takes effect at once.
			this.m_GetEncoding = () => ParserUtilities.ProjectEncoding;
		}

		/// <summary>
		/// Lets the caller supply the encoding source, for example a fixed encoding, together with
		/// a constant mnemonic.
		/// </summary>
		internal ValueFormatter(Mnemonic mnemonic, GetEncoding getEncoding)
		{
			this.m_MnemonicProvider = new ConstantMnemonicProvider(mnemonic);
			this.m_GetEncoding = getEncoding;
		}

		#region Public methods
		//-------------------------------------------------------------------------
		/// <summary>
		/// The Method Get possilbe Format of a given type
		/// </summary>
		//-------------------------------------------------------------------------
		#region (public) IOperandFormatter Members
		//-------------------
		public IEnumerable<Format> GetPossibleFormats(TypeClass type)
		{
			// HW-specific type classes are mapped to their base type first, because both tables
			// below are keyed only by base types.
			type = HWOperandTypeMapping.HWTypeToBaseType(type);

			// The shared static list is returned as it is, so callers see the table order (first
			// entry is the default) and must treat it as read-only.
			if (s_OperandTypeFormats.TryGetValue(type, out IList<Format> Formats))
			{
				return Formats;
			}

			// A type without a table entry offers no formats instead of throwing.
			return Enumerable.Empty<Format>();
		}
		//-------------------
		public IEnumerable<Format> GetPossibleFormats(ISplTypeInfo type)
		{
			// Null is rejected here, before TypeClass or IsNamedValueType is touched.
			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}

			// Starts from the base-type list, so named-value types offer every numeric format of
			// their underlying integer type as well.
			IEnumerable<Format> ret = GetPossibleFormats(type.TypeClass);

			if (type.IsNamedValueType())
			{
				// Append builds a new lazy sequence, so Translatable is added at the end without
				// changing the shared static list.
				ret = ret.Append(ValueFormat.Translatable);
			}

			return ret;
		}
		/// <summary>
		/// Default is the first entry of the mapped base type's list, or Auto for types not in the
		/// table.
		/// </summary>
		public Format GetDefaultFormat(TypeClass type)
		{
			return GetDefaultFormatImpl(type);
		}
		//-------------------
		public Format GetDefaultFormat(ISplTypeInfo splTypeInfo)
		{
			// Null is rejected before the named-value check.
			if (splTypeInfo == null)
			{
				throw new ArgumentNullException(nameof(splTypeInfo));
			}

			// Named-value types default to Translatable, so Format tries the symbolic name before
			// any numeric form.
			if (splTypeInfo.IsNamedValueType())
			{
				return ValueFormat.Translatable;
			}

			return GetDefaultFormat(splTypeInfo.TypeClass);
		}
		//-------------------
		public string Format(IValueReader value,
							 ISplTypeInfo splTypeInfo,
							 Format format,
							 FormatFlags formatflags = FormatFlags.NoFlags)
		{
			// Only the reader is null-checked; the Translatable branch and the final call both use
			// splTypeInfo.TypeClass.
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			string ret = null;

			if (format == ValueFormat.Translatable)
			{
				// Yields null when the type is not a named-value integer, when the reader holds
				// too few bits, or when no name matches; in the last case the reader has been
				// moved back to where it was.
				ret = FormatTranslatableValue(value, splTypeInfo, formatflags);

				if (ret != null)
				{
					return ret;
				}

				// Fallback to the base type's default, e.g. an Int-based named value with no
				// matching name ends up in the first Int table entry, Hex.
				format = GetDefaultFormat(splTypeInfo.TypeClass);
			}

			// Translatable is not in any s_Formats set, so it has to be resolved above; passed on
			// unchanged it would turn into Hex in GetRequestedFormatOrFallback.
			return Format(value, splTypeInfo.TypeClass, format, formatflags);
		}
		//-------------------
		/// <summary>
		/// The Method get the String Value corresponding the IOperand code Value
		/// </summary>
		/// <param name="value"> The value reader </param>
		/// <param name="type"> The type of the value </param>
		/// <param name="format"> The Format to which the operand Value Should be converted </param>
		/// <param name="formatflags"> The Format Flags </param>
		/// <returns> The String Value of the Element Operand </returns>
		public string Format(IValueReader value,
							 TypeClass type,
							 Format format,
							 FormatFlags formatflags = FormatFlags.NoFlags)
		{
			// Entry point for all numeric and text formatting: normalises the type, repacks the
			// reader if needed, validates the format and dispatches.
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			// Mapping must happen before IsSimpleType and GetBitSize, which only know base types.
			type = HWOperandTypeMapping.HWTypeToBaseType(type);

			// A reader wider than the type is narrowed or forced to hex. Example: an Int (16 bits)
			// arriving in a 32-bit reader is repacked by ValueReader, keeping the low 16 bits; a
			// 24-bit reader is not an allowed size and yields Hex. Types of unknown size report
			// -1, so they enter this branch whenever any bits are available.
			if (IsSimpleType(type) && value.Available > Utils.GetBitSize(type))
			{
				if (IsAllowedSimpleTypeSize(value.Available))
				{
					// The new reader replaces the caller's reader for the rest of this call; the
					// caller's reader is left positioned after the read done by ValueReader.
					value = new ValueReader(value, type);
				}
				else
				{
					format = ValueFormat.Hex;
				}
			}

			// Any format outside the type's allowed set becomes Hex, including Auto, Translatable
			// and formats that appear only in the offered lists. Example: Bool with Dec is offered
			// by s_OperandTypeFormats but absent from the Bool set, so it is rendered as hex.
			format = GetRequestedFormatOrFallback(type, format);

			string ret = null;

			// Each case passes the possibly repacked reader and the already-mapped type; a
			// formatter decides by itself whether the bits are plausible.
			switch (format)
			{
				case ValueFormat.Bool:
					ret = BooleanFormatter.Format(value, type, format, formatflags);
					break;
				case ValueFormat.Bin:
					ret = BinaryFormatter.Format(value, type, format, formatflags);
					break;
				case ValueFormat.Oct:
					ret = OctalFormatter.Format(value, type, format, formatflags);
					break;
				case ValueFormat.Dec:
				case ValueFormat.DecSigned:
					ret = DecimalFormatter.Format(value, type, format, formatflags);
					break;
				case ValueFormat.DecSeq:
					ret = SequenceFormatter.FormatDecimal(value, type, formatflags);
					break;
				case ValueFormat.Hex:
					ret = HexFormatter.Format(value, type, formatflags);
					break;
				case ValueFormat.HexSeq:
					ret = SequenceFormatter.FormatHex(value, type, formatflags);
					break;
				case ValueFormat.RealNumber:
					ret = RealFormatter.Format(value, type, format, formatflags);
					break;
				case ValueFormat.Time:
					ret = TimeFormatter.FormatTime(value, type, format, formatflags);
					break;
				case ValueFormat.Date:
					ret = TimeFormatter.FormatDate(value, type, format, formatflags);
					break;
				case ValueFormat.DT:
					ret = TimeFormatter.FormatDateTime(value, type, format, formatflags);
					break;
				case ValueFormat.Tod:
					ret = TimeFormatter.FormatTod(value, type, format, formatflags);
					break;
				case ValueFormat.S5Time:
					ret = TimeFormatter.FormatS5Time(value, type, format, formatflags);
					break;
				case ValueFormat.Bcd:
					ret = BcdFormatter.Format(value, type, formatflags);
					break;
				case ValueFormat.S5Count:
					ret = BcdFormatter.FormatS5Count(value, type, formatflags);
					break;
				// Any and Pointer share AnyFormatter, which picks the ARef, Pointer or Any layout
				// from the type's bit width and not from the format value.
				case ValueFormat.Any:
					ret = AnyFormatter.Format(value, type, formatflags, this.m_MnemonicProvider);
					break;
				case ValueFormat.Pointer:
					ret = AnyFormatter.Format(value, type, formatflags, this.m_MnemonicProvider);
					break;
				case ValueFormat.Char:
					// The 8-bit encoding is fetched only for Char, CharSeq and String; the WChar
					// and WString cases always decode UTF-16 inside TextFormatter.
					Encoding encodingChar = this.m_GetEncoding();
					ret = TextFormatter.FormatChar(value, type, format, formatflags, encodingChar);
					break;
				case ValueFormat.CharSeq:
					Encoding encodingCharSeq = this.m_GetEncoding();
					ret = TextFormatter.FormatCharSequence(value, type, formatflags, encodingCharSeq);
					break;
				case ValueFormat.String:
					Encoding encodingString = this.m_GetEncoding();
					ret = TextFormatter.FormatString(value, type, format, formatflags, encodingString);
					break;
				case ValueFormat.WChar:
					ret = TextFormatter.FormatWChar(value, type, format, formatflags);
					break;
				case ValueFormat.WCharSeq:
					ret = TextFormatter.FormatWCharSequence(value, type, formatflags);
					break;
				case ValueFormat.WString:
					ret = TextFormatter.FormatWString(value, type, format, formatflags);
					break;
				// Block, timer and counter numbers get a textual prefix, with the counter letter
				// taken from the mnemonic.
				case ValueFormat.Number:
					ret = NumberFormatter.Format(value, type, formatflags, this.m_MnemonicProvider);
					break;
				// Formats that pass the allow check but have no case here, such as LTime, DT32,
				// DTL and LDT, are rendered as hex.
				default:
					ret = HexFormatter.Format(value, type, formatflags);
					break;
			}

			return ret;
		}
		//-------------------
		/// <summary>
		/// The Method get the String Value corresponding the IOperand code Value
		/// </summary>
		/// <param name="value"> The value reader </param>
		/// <param name="type"> The type of the value </param>
		/// <param name="format"> The Format to which the operand Value Should be converted </param>
		/// <param name="fomatflags"> The Format Flags </param>
		/// <returns> The String Value of the Element Operand </returns>
		public string Format(IValueReader value,
							 ISplType type,
							 Format format,
							 FormatFlags fomatflags = FormatFlags.NoFlags)
		{
			// Both arguments are checked before the TypeClass branch, since the reference path
			// needs the full ISplType and not just its class.
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}

			// Poi and RefToOne ignore the format argument and the tables completely;
			// ReferenceFormatter returns NULL, ---, ---REF or REF(symbol) using the symbol
			// provider.
			if (type.TypeClass == TypeClass.Poi || type.TypeClass == TypeClass.RefToOne)
			{
				string ret = ReferenceFormatter.Format(value, type, this.m_SymbolProvider);
				return ret;
			}

			// Other types are reduced to their TypeClass, so no named-value translation happens on
			// this path.
			return Format(value, type.TypeClass, format, fomatflags);
		}

		#region IOperandFormatterInternal Members
		//-------------------
		IEnumerable<Format> IValueFormatterInternal.GetPossibleFormatsForType(TypeClass type)
		{
			// Explicit interface member forwarding to the static helper, so internal callers can
			// reach the lookup without an instance.
			return GetPossibleFormatsForType(type);
		}

		/// <summary>
		/// Same lookup as the public GetPossibleFormats(TypeClass), including the HW mapping and
		/// the empty result for unknown types.
		/// </summary>
		internal static IEnumerable<Format> GetPossibleFormatsForType(TypeClass type)
		{
			type = HWOperandTypeMapping.HWTypeToBaseType(type);

			if (s_OperandTypeFormats.TryGetValue(type, out IList<Format> formats))
			{
				return formats;
			}

			return Enumerable.Empty<Format>();
		}
		#endregion
		#endregion
		#endregion

		/// <summary>
		/// Types whose literal is built from several fields or of variable length (strings,
		/// date-time records, pointers, Any, Poi) are excluded, so Format never narrows them;
		/// String and WString report a width of 0 anyway.
		/// </summary>
		private static bool IsSimpleType(TypeClass type) => !(
			type == TypeClass.String
			|| type == TypeClass.WString
			|| type == TypeClass.DTL
			|| type == TypeClass.DT
			|| type == TypeClass.ARef
			|| type == TypeClass.Pointer48
			|| type == TypeClass.Any
			|| type == TypeClass.Poi);

		/// <summary>
		/// Accepts only widths that ValueReader can read in one step; a 1-bit reader is read as a
		/// byte like an 8-bit one.
		/// </summary>
		private static bool IsAllowedSimpleTypeSize(long availableBits)
		{
			return availableBits switch
			{
				/*8 bits*/    1 or 8 => true,
				/*16 bits*/ 16 => true,
				/*32 bits*/ 32 => true,
				/*64 bits*/ 64 => true,
				_ => false
			};
		}

		/// <summary>
		/// Checks against s_Formats, not against the offered lists; an unknown type and a format
		/// missing from the set both give Hex.
		/// </summary>
		private static Format GetRequestedFormatOrFallback(TypeClass type, Format format)
		{
			if (s_Formats.TryGetValue(type, out HashSet<Format> formatSet))
			{
				if (formatSet.Contains(format))
				{
					return format;
				}
			}

			return ValueFormat.Hex;
		}

		/// <summary>
		/// List order matters here: the first entry is the default, so DWord defaults to Time, DInt
		/// to DecSigned and Int to Hex. AnyFormatter also calls this with a data-type byte cast to
		/// TypeClass.
		/// </summary>
		private static Format GetDefaultFormatImpl(TypeClass type)
		{
			type = HWOperandTypeMapping.HWTypeToBaseType(type);

			if (s_OperandTypeFormats.TryGetValue(type, out IList<Format> formats))
			{
				return formats[0];
			}

			// Auto is returned for unlisted types; Format later turns Auto into Hex, because no
			// set contains it.
			return ValueFormat.Auto;
		}

		#region private
		//------------------
		private readonly IMnemonicProvider m_MnemonicProvider;

		/// <summary>
		/// Consulted only for Poi and RefToOne values through ReferenceFormatter.
		/// </summary>
		private readonly ISymbolProvider m_SymbolProvider;

		/// <summary>
		/// Invoked on each text-format call rather than cached, so the encoding in use is always
		/// the current one.
		/// </summary>
		private readonly GetEncoding m_GetEncoding;

		//------------------
		private static readonly Dictionary<TypeClass, IList<Format>> s_OperandTypeFormats
			= new Dictionary<TypeClass, IList<Format>>
			{
				[TypeClass.Bool] = new List<Format>
				{
					ValueFormat.Bool,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Dec,
					ValueFormat.Number,
					ValueFormat.Char,
				},

				[TypeClass.Byte] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Char] = new List<Format>
				{
					ValueFormat.Char,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.SInt] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Int16] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Int32] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.Time,
					ValueFormat.S5Time,
					ValueFormat.DT,
				},

				[TypeClass.Int64] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
					ValueFormat.LTime,
				},

				[TypeClass.BCD8] = new List<Format>
				{
					ValueFormat.Bcd,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.BCD16] = new List<Format>
				{
					ValueFormat.Bcd,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.BCD32] = new List<Format>
				{
					ValueFormat.Bcd,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.S5Time,
					ValueFormat.Number,
				},

				[TypeClass.BCD64] = new List<Format>
				{
					ValueFormat.Bcd,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.DWord] = new List<Format>
				{
					ValueFormat.Time,
					ValueFormat.Tod,
					ValueFormat.DT32,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.S5Time,
					ValueFormat.Number,
				},

				[TypeClass.LWord] = new List<Format>
				{
					ValueFormat.Time,
					ValueFormat.Tod,
					ValueFormat.Date,
					ValueFormat.DT,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Word] = new List<Format>
				{
					ValueFormat.Time,
					ValueFormat.Tod,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.S5Time,
					ValueFormat.Number,
				},

				[TypeClass.Int] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
				},

				[TypeClass.DInt] = new List<Format>
				{
					ValueFormat.DecSigned,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.S5Time,
					ValueFormat.DT,
				},

				[TypeClass.LInt] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
					ValueFormat.LTime,
				},

				[TypeClass.Byte] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.USInt] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.UInt] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
				},

				[TypeClass.UDInt] = new List<Format>
				{
					ValueFormat.Dec,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.Time,
					ValueFormat.DT,
					ValueFormat.DT32,
					ValueFormat.Tod,
					ValueFormat.S5Time,
				},

				[TypeClass.ULInt] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
					ValueFormat.LTime,
				},

				[TypeClass.Real] = new List<Format>
				{
					ValueFormat.RealNumber,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.LReal] = new List<Format>
				{
					ValueFormat.RealNumber,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.DT,
					ValueFormat.Number,
				},

				[TypeClass.Char] = new List<Format>
				{
					ValueFormat.Char,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.String] = new List<Format>
				{
					ValueFormat.String,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},

				[TypeClass.WChar] = new List<Format>
				{
					ValueFormat.WChar,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},

				[TypeClass.WString] = new List<Format>
				{
					ValueFormat.WString,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},

				[TypeClass.Time] = new List<Format>
				{
					ValueFormat.Time,
					ValueFormat.Number,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
				},

				[TypeClass.LTime] = new List<Format>
				{
					ValueFormat.LTime,
					ValueFormat.Number,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
				},

				[TypeClass.Date] = new List<Format>
				{
					ValueFormat.Date,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Number,
				},

				[TypeClass.Tod] = new List<Format>
				{
					ValueFormat.Tod,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.LTod] = new List<Format>
				{
					ValueFormat.Tod,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.DT,
					ValueFormat.Number,
				},

				[TypeClass.DT] = new List<Format>
				{
					ValueFormat.DT,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.DTL,
					ValueFormat.Number,
				},

				[TypeClass.DTL] = new List<Format>
				{
					ValueFormat.DTL,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.DT,
					ValueFormat.LDT,
					ValueFormat.Number,
				},

				[TypeClass.LDT] = new List<Format>
				{
					ValueFormat.LDT,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.DT,
					ValueFormat.Number,
				},

				[TypeClass.S5Time] = new List<Format>
				{
					ValueFormat.S5Time,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Pointer48] = new List<Format>
				{
					ValueFormat.Pointer,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Poi] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Pointer,
					ValueFormat.Number,
				},

				[TypeClass.ARef] = new List<Format>
				{
					ValueFormat.Pointer,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Any] = new List<Format>
				{
					ValueFormat.Any,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
				},

				[TypeClass.Void] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockFB] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockFC] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockDB] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockSDB] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.MultiSFB] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.Counter] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.Timer] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.ObjectBlock] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.UDT] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.Struct] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
				},

				[TypeClass.BlockSFB] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockSFC] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.RefToOne] = new List<Format>
				{
					ValueFormat.Pointer,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.BlockVAT] = new List<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.WChar] = new List<Format>
				{
					ValueFormat.WChar,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},

				[TypeClass.WString] = new List<Format>
				{
					ValueFormat.WString,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},
			};

		//-------------------
		private static readonly Dictionary<TypeClass, HashSet<Format>> s_Formats
			= new Dictionary<TypeClass, HashSet<Format>>
			{
				[TypeClass.Bool] = new HashSet<Format>
				{
					ValueFormat.Bool,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Number,
					ValueFormat.Char,
				},

				[TypeClass.Byte] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
					ValueFormat.Char,
				},

				[TypeClass.Char] = new HashSet<Format>
				{
					ValueFormat.Char,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.SInt] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Int16] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Int32] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.Time,
					ValueFormat.S5Time,
					ValueFormat.DT,
				},

				[TypeClass.Int64] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
					ValueFormat.LTime,
				},

				[TypeClass.BCD8] = new HashSet<Format>
				{
					ValueFormat.Bcd,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.BCD16] = new HashSet<Format>
				{
					ValueFormat.Bcd,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.BCD32] = new HashSet<Format>
				{
					ValueFormat.Bcd,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.S5Time,
					ValueFormat.Number,
				},

				[TypeClass.BCD64] = new HashSet<Format>
				{
					ValueFormat.Bcd,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.DWord] = new HashSet<Format>
				{
					ValueFormat.Time,
					ValueFormat.Tod,
					ValueFormat.DT32,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.S5Time,
					ValueFormat.Number,
				},

				[TypeClass.LWord] = new HashSet<Format>
				{
					ValueFormat.Time,
					ValueFormat.Tod,
					ValueFormat.Date,
					ValueFormat.DT,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Word] = new HashSet<Format>
				{
					ValueFormat.Time,
					ValueFormat.Tod,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.S5Time,
					ValueFormat.Number,
				},

				[TypeClass.Int] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
				},

				[TypeClass.DInt] = new HashSet<Format>
				{
					ValueFormat.DecSigned,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.S5Time,
					ValueFormat.DT,
				},

				[TypeClass.LInt] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.DecSigned,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
					ValueFormat.LTime,
				},

				[TypeClass.Byte] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.USInt] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.UInt] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
				},

				[TypeClass.UDInt] = new HashSet<Format>
				{
					ValueFormat.Dec,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.Time,
					ValueFormat.DT,
					ValueFormat.DT32,
					ValueFormat.Tod,
					ValueFormat.S5Time,
				},

				[TypeClass.ULInt] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT,
					ValueFormat.LTime,
				},

				[TypeClass.Real] = new HashSet<Format>
				{
					ValueFormat.RealNumber,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.LReal] = new HashSet<Format>
				{
					ValueFormat.RealNumber,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.DT,
					ValueFormat.Number,
				},

				[TypeClass.Char] = new HashSet<Format>
				{
					ValueFormat.Char,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Number,
				},

				[TypeClass.String] = new HashSet<Format>
				{
					ValueFormat.String,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},

				[TypeClass.WChar] = new HashSet<Format>
				{
					ValueFormat.WChar,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},

				[TypeClass.WString] = new HashSet<Format>
				{
					ValueFormat.WString,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},

				[TypeClass.Time] = new HashSet<Format>
				{
					ValueFormat.Time,
					ValueFormat.Number,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
				},

				[TypeClass.LTime] = new HashSet<Format>
				{
					ValueFormat.LTime,
					ValueFormat.Number,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
				},

				[TypeClass.Date] = new HashSet<Format>
				{
					ValueFormat.Date,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Number,
				},

				[TypeClass.Tod] = new HashSet<Format>
				{
					ValueFormat.Tod,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Number,
				},

				[TypeClass.LTod] = new HashSet<Format>
				{
					ValueFormat.Tod,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.DT,
					ValueFormat.Number,
				},

				[TypeClass.DT] = new HashSet<Format>
				{
					ValueFormat.DT,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.DTL,
					ValueFormat.Number,
				},

				[TypeClass.DTL] = new HashSet<Format>
				{
					ValueFormat.DTL,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.DT,
					ValueFormat.LDT,
					ValueFormat.Number,
				},

				[TypeClass.LDT] = new HashSet<Format>
				{
					ValueFormat.LDT,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.DT,
					ValueFormat.Number,
				},

				[TypeClass.S5Time] = new HashSet<Format>
				{
					ValueFormat.S5Time,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Pointer48] = new HashSet<Format>
				{
					ValueFormat.Pointer,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.Any] = new HashSet<Format>
				{
					ValueFormat.Any,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
				},

				[TypeClass.Poi] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Pointer,
					ValueFormat.Number,
				},

				[TypeClass.Struct] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
				},

				[TypeClass.Void] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockFB] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockFC] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockDB] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockSDB] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.MultiSFB] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.Counter] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.Timer] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.ObjectBlock] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.UDT] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockSFB] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.BlockSFC] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.ARef] = new HashSet<Format>
				{
					ValueFormat.Pointer,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.RefToOne] = new HashSet<Format>
				{
					ValueFormat.Pointer,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Date,
					ValueFormat.Char,
					ValueFormat.Number,
				},

				[TypeClass.BlockVAT] = new HashSet<Format>
				{
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Dec,
					ValueFormat.Number,
				},

				[TypeClass.WChar] = new HashSet<Format>
				{
					ValueFormat.WChar,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},

				[TypeClass.WString] = new HashSet<Format>
				{
					ValueFormat.WString,
					ValueFormat.Hex,
					ValueFormat.Bin,
					ValueFormat.Oct,
					ValueFormat.Char,
					ValueFormat.Number,
					ValueFormat.DT32,
				},
			};

		//-------------------
		private System.Nullable<Int64> GetIntegerValue(IValueReader value, TypeClass nvtBaseType)
		{
			// Reads one integer whose width and signedness come from the named value's base type,
			// not from the reader's size.
			long nvtSize = Utils.GetBitSize(nvtBaseType);

			long availableBits = value.Available;

			// Too few bits returns null, so the caller falls back to numeric formatting.
			if (availableBits < nvtSize)
			{
				return default;
			}

			bool isSigned = Utils.IsSignedInteger(nvtBaseType);

			// 64-bit values are always read as signed Int64, so the name lookup receives the raw
			// bit pattern as a long; widths other than 8, 16, 32 and 64 give null.
			long? val = nvtSize switch
			{
				8 => isSigned ? value.ReadSByte() : value.ReadByte(),
				16 => isSigned ? value.ReadInt16() : value.ReadUInt16(),
				32 => isSigned ? value.ReadInt32() : value.ReadUInt32(),
				64 => value.ReadInt64(),
				_ => null
			};

			return val;
		}
		//-------
		private string FormatTranslatableValue(IValueReader value,
											ISplTypeInfo splTypeInfo,
											FormatFlags formatflags)
		{
			// Only named-value types with an integer base type can be translated; everything else
			// signals fallback with null.
			if (splTypeInfo == null || !splTypeInfo.IsNamedValueType())
			{
				return null;
			}

			if (!Utils.IsInteger(splTypeInfo.TypeClass))
			{
				return null;
			}

			// The position is saved before reading, so a failed name lookup can restore the reader
			// for the numeric fallback.
			long currentPos = value.Tell();

			long? intValue = this.GetIntegerValue(value, splTypeInfo.TypeClass);

			if (intValue is null)
			{
				return null;
			}

			// An exact equality test on the flags: only WithTypeQualification on its own selects
			// the fully qualified name, while combined flag values get the short value name.
			string ret = formatflags == FormatFlags.WithTypeQualification
							? splTypeInfo.SymbolicTypeInfo.ToFullQualifiedName(intValue.Value)
							: splTypeInfo.SymbolicTypeInfo.ToValueName(intValue.Value);

			// With no matching name the reader is moved back, so the default-format path reads the
			// same bits again.
			if (ret == null)
			{
				value.Seek(currentPos);
			}

			return ret;
		}
		#endregion

		//---- Formatter Section ------------------------------------------------------------------

		private static class HexFormatter
		{
			/// <summary>
			/// Literal returned when the reader holds no bits at all.
			/// </summary>
			private const string EMPTY = "X#()";

			/// <summary>
			/// Renders any value as 16#... text. Grouping depends on the number of available bits,
			/// and odd widths become a byte sequence.
			/// </summary>
			public static string Format(IValueReader valueReader, TypeClass type, FormatFlags formatflags)
			{
				// Rewinds first because most callers arrive here after a failed or partial read;
				// the value is always rendered from its first bit.
				valueReader.Rewind();

				long nvtSize = Utils.GetBitSize(type);

				long availableBits = valueReader.Available;

				if (availableBits == 0)
				{
					return EMPTY;
				}

				string value = null;

				// Bool gives 16#0 or 16#1 from its first bit, no matter how many bits follow.
				if (type == TypeClass.Bool)
				{
					value = FormatBool(valueReader);
				}
				else if (type == TypeClass.Pointer48 && availableBits >= nvtSize)
				{
					value = FormatPointer(valueReader);
				}
				else if (type == TypeClass.ARef && availableBits >= nvtSize)
				{
					value = FormatARef(valueReader);
				}
				else
				{
					// The switch is on available bits, not on type size, so a 32-bit reader always
					// prints eight hex digits whatever the type.
					switch (availableBits)
					{
						case 8:
							value = Format8(valueReader);
							break;
						case 16:
							value = Format16(valueReader);
							break;
						case 32:
							value = Format32(valueReader);
							break;
						case 64:
							value = Format64(valueReader);
							break;
						default:
							// Any other width, e.g. 24 or 80 bits, becomes an X#(..) byte list
							// built by SequenceFormatter, which adds its own qualifier.
							return SequenceFormatter.FormatHex(valueReader, type, formatflags); // Hex sequence
					}
				}

				// The type prefix is added only when the reader holds exactly one value of the
				// type, or the type is Bool. Example: a Word in a 16-bit reader with
				// WithTypeQualification gives WORD#16#00FF.
				bool isSingleOperand = (nvtSize == 1) || (availableBits == nvtSize);
				
				if (isSingleOperand)
				{
					return TypeQualifier.Get(ValueFormat.Hex, type, formatflags) + value;
				}

				return value;
			}

			private static string FormatBool(IValueReader valueReader)
			{
				var typeReader = new OperandTypeReader(valueReader);
				// OperandTypeReader decides how the single bit is read; only its truth value is
				// used.
				return typeReader.ReadBool() ? "16#1" : "16#0";
			}

			/// <summary>
			/// Two upper-case digits, e.g. byte 0x0A gives 16#0A.
			/// </summary>
			private static string Format8(IValueReader valueReader)
			{
				var buffer = new StringBuilder("16#");
				buffer.Append(valueReader.ReadByte().ToString("X2"));

				// Byte
				return buffer.ToString();
			}

			/// <summary>
			/// Four digits without an underscore, e.g. 16#00FF.
			/// </summary>
			private static string Format16(IValueReader valueReader)
			{
				var buffer = new StringBuilder("16#");
				buffer.Append(valueReader.ReadUInt16().ToString("X4"));

				// Word, Int, Bcd16, S5Time
				return buffer.ToString();
			}

			/// <summary>
			/// Eight digits with an underscore after the fourth, e.g. 0x1234ABCD gives
			/// 16#1234_ABCD; capacity 12 fits 3 prefix characters, 8 digits and 1 underscore.
			/// </summary>
			private static string Format32(IValueReader valueReader)
			{
				string value = valueReader.ReadUInt32().ToString("X8");
				var buffer = new StringBuilder("16#", 12);
				AppendWithUnderscores(value, buffer);

				// DWord, DInt, Bcd32, Time
				return buffer.ToString();
			}

			/// <summary>
			/// Sixteen digits in four groups, e.g. 16#0123_4567_89AB_CDEF; capacity 22 is 3 + 16 +
			/// 3.
			/// </summary>
			private static string Format64(IValueReader valueReader)
			{
				string value = valueReader.ReadUInt64().ToString("X16");
				var buffer = new StringBuilder("16#", 22);
				AppendWithUnderscores(value, buffer);

				// LWord, LInt, Bcd64, Real
				return buffer.ToString();
			}

			/// <summary>
			/// ARef is read as bytes in its own layout and packed into a uint, so the first byte
			/// read becomes the most significant.
			/// </summary>
			private static string FormatARef(IValueReader valueReader)
			{
				var typeReader = new OperandTypeReader(valueReader);
				var bytes = typeReader.ReadBytes(TypeClass.ARef);
				// Each step shifts the result left by one byte and ORs in the next byte; for bytes
				// 0x84, 0x00, 0x00, 0x10 the result is 0x84000010.
				uint result = bytes.Aggregate(0u, (res, b) => ((res << 8) | b)); // force reduction for pseudo
				                                                                 // bigint

				var buffer = new StringBuilder("16#", 12);
				AppendWithUnderscores(result.ToString("X8"), buffer);

				return buffer.ToString();
			}

			/// <summary>
			/// Same big-endian packing as FormatARef, but into a ulong printed as twelve digits,
			/// e.g. 16#0001_8400_0010.
			/// </summary>
			private static string FormatPointer(IValueReader valueReader)
			{
				var typeReader = new OperandTypeReader(valueReader);
				var bytes = typeReader.ReadBytes(TypeClass.Pointer48);
				ulong result = bytes.Aggregate(
					0uL,
					(res, b) =>
						(res << 8)
						| b); // force reduction for pseudo bigint

				var buffer = new StringBuilder("16#", 22);
				string value = result.ToString("X12");
				AppendWithUnderscores(value, buffer);

				return buffer.ToString();
			}

			/// <summary>
			/// Inserts an underscore after every fourth character counted from the left, never
			/// after the last one. The fixed-width hex strings here are multiples of four, so the
			/// groups come out even; Utils.AppendWithUnderscores instead counts from the right.
			/// </summary>
			private static void AppendWithUnderscores(string value, StringBuilder sb)
			{
				int spacingCount = 0;
				int length = value.Length;
				foreach (char c in value)
				{
					sb.Append(c);
					spacingCount++;
					if (spacingCount % 4 == 0
						&& spacingCount < length)
					{
						sb.Append('_');
					}
				}
			}
		}

		/// <summary>
		/// Byte-list forms: X#(..) for hex and B#(..) for decimal.
		/// </summary>
		private static class SequenceFormatter
		{
			/// <summary>
			/// Reads Available/8 bytes in reader order; trailing bits that do not fill a byte are
			/// dropped. Example: bytes 01, 02, FF give X#(01 02 FF).
			/// </summary>
			public static string FormatHex(IValueReader valueReader, TypeClass type, FormatFlags formatflags)
			{
				var buffer = Utils.GetBuffer(valueReader, 8, vr => vr.ReadByte());

				return FormatSequence(type, ValueFormat.HexSeq, formatflags, "X#", "X2", " ", buffer);
			}

			/// <summary>
			/// Decimal sequences need a type width of 1, 8, 16, 32 or 64 bits that fits in the
			/// reader; otherwise the hex sequence is used.
			/// </summary>
			public static string FormatDecimal(IValueReader valueReader, TypeClass type, FormatFlags formatflags)
			{
				if (!Utils.DataIsPlausibleNumber(type, valueReader))
				{
					return FormatHex(valueReader, type, formatflags);
				}

				// The value is repacked to the type width in host byte order and the byte list is
				// reversed on little-endian hosts, so the most significant byte comes first.
				// Example: a 16-bit 0x0102 gives B#(1,2).
				valueReader = new ValueReader(valueReader, type);
				var buffer = Utils.GetBuffer(valueReader, 8, vr => vr.ReadByte(), BitConverter.IsLittleEndian);

				return FormatSequence(type, ValueFormat.DecSeq, formatflags, "B#", "D", ",", buffer);
			}

			private static string FormatSequence(TypeClass type,
												 Format format,
												 FormatFlags formatFlags,
												 string prefix,
												 string elementFormat,
												 string delimiter,
												 IEnumerable<byte> buffer)
			{
				// The optional type qualifier goes in front of the X# or B# prefix.
				string prefix0 = TypeQualifier.Get(format, type, formatFlags);

				var value = new StringBuilder(prefix0 + prefix + "(");
				value.Append(string.Join(delimiter,
										 buffer.Select(b => b.ToString(elementFormat))));
				value.Append(')');

				return value.ToString();
			}
		}

		/// <summary>
		/// Decimal rendering with signed or unsigned reading chosen by the format.
		/// </summary>
		private static class DecimalFormatter
		{
			/// <summary>
			/// The width comes from the type and the sign from the format: DecSigned reads signed,
			/// Dec reads unsigned.
			/// </summary>
			public static string Format(IValueReader valueReader, TypeClass type, Format format, FormatFlags formatflags)
			{
				// DataIsPlausible also rewinds the reader, so the reads below start at the first
				// bit.
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				string value;

				switch (Utils.GetBitSize(type))
				{
					// Bool gives a bare 1 or 0.
					case 1:
						value = FormatBool(valueReader);
						break;

					case 8:
						// Example: byte 0xFF gives -1 as DecSigned and 255 as Dec.
						value = (format == ValueFormat.DecSigned)
							? FormatSigned(valueReader.ReadSByte())
							: FormatUnsigned(valueReader.ReadByte());
						break;

					case 16:
						value = (format == ValueFormat.DecSigned)
							? FormatSigned(valueReader.ReadInt16())
							: FormatUnsigned(valueReader.ReadUInt16());
						break;

					case 32:
						value = (format == ValueFormat.DecSigned)
							? FormatSigned(valueReader.ReadInt32())
							: FormatUnsigned(valueReader.ReadUInt32());
						break;

					case 64:
						value = (format == ValueFormat.DecSigned)
							? FormatSigned(valueReader.ReadInt64())
							: FormatUnsigned(valueReader.ReadUInt64());
						break;

					// Types whose width is not 1, 8, 16, 32 or 64 bits, such as Pointer48, are
					// rendered as hex.
					default:
						return HexFormatter.Format(valueReader, type, formatflags);
				}

				// The prefix comes first, e.g. INT#-5 when WithTypeQualification is set.
				return TypeQualifier.Get(format, type, formatflags) + value;
			}

			private static string FormatBool(IValueReader valueReader)
			{
				var typeReader = new OperandTypeReader(valueReader);
				return typeReader.ReadBool() ? "1" : "0";
			}

			/// <summary>
			/// Strings longer than eight characters, sign included, get underscores every three
			/// digits from the right; start index 1 for negatives keeps the minus out of the count.
			/// Example: -123456789 gives -123_456_789, while 12345678 stays as it is.
			/// </summary>
			private static string FormatSigned(long value)
			{
				var buffer = new StringBuilder(22);
				string val = value.ToString("G", CultureInfo.InvariantCulture);
				if (val.Length > 8)
				{
					if (value < 0)
					{
						Utils.AppendWithUnderscores(val, buffer, 3, 1);
					}
					else
					{
						Utils.AppendWithUnderscores(val, buffer, 3, 0);
					}
				}
				else
				{
					buffer.Append(val);
				}

				return buffer.ToString();
			}

			/// <summary>
			/// Same threshold without a sign, e.g. 4294967295 gives 4_294_967_295.
			/// </summary>
			private static string FormatUnsigned(ulong value)
			{
				var buffer = new StringBuilder(22);
				string val = value.ToString("G", CultureInfo.InvariantCulture);
				if (val.Length > 8)
				{
					Utils.AppendWithUnderscores(val, buffer, 3, 0);
				}
				else
				{
					buffer.Append(val);
				}

				return buffer.ToString();
			}
		}

		/// <summary>
		/// Octal rendering; the width comes from the type, not the reader.
		/// </summary>
		private static class OctalFormatter
		{
			/// <summary>
			/// Checks and fallbacks follow DecimalFormatter; the digit grouping differs.
			/// </summary>
			public static string Format(IValueReader valueReader, TypeClass type, Format format, FormatFlags formatflags)
			{
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				int nvtSize = Utils.GetBitSize(type);
				string value;

				switch (nvtSize)
				{
					case 1:
						value = FormatBool(valueReader);
						break;

					case 8:
						// Only the byte is read unsigned. The 16, 32 and 64-bit values are read
						// signed, and Convert.ToString with base 8 prints negatives as two's
						// complement, e.g. Int16 -1 gives 177777.
						value = Format(valueReader.ReadByte());
						break;

					case 16:
						value = Format(valueReader.ReadInt16());
						break;

					case 32:
						value = Format(valueReader.ReadInt32());
						break;

					case 64:
						value = Format(valueReader.ReadInt64());
						break;

					default:
						return HexFormatter.Format(valueReader, type, formatflags);
				}

				return TypeQualifier.Get(format, type, formatflags) + value;
			}

			private static string FormatBool(IValueReader valueReader)
			{
				var typeReader = new OperandTypeReader(valueReader);
				return typeReader.ReadBool() ? "8#1" : "8#0";
			}

			/// <summary>
			/// Digits are grouped by four from the right: 0xFF gives 8#377, while 0x7FFF gives
			/// 8#7_7777.
			/// </summary>
			private static string Format(byte valueReader)
			{
				string strVal = Convert.ToString(valueReader, 8);
				var buffer = new StringBuilder("8#", 22);
				Utils.AppendWithUnderscores(strVal, buffer, 4, 0);
				return buffer.ToString();
			}

			private static string Format(short valueReader)
			{
				string strVal = Convert.ToString(valueReader, 8);
				var buffer = new StringBuilder("8#", 22);
				Utils.AppendWithUnderscores(strVal, buffer, 4, 0);
				return buffer.ToString();
			}

			private static string Format(int valueReader)
			{
				string strVal = Convert.ToString(valueReader, 8);
				var buffer = new StringBuilder("8#", 22);
				Utils.AppendWithUnderscores(strVal, buffer, 4, 0);
				return buffer.ToString();
			}

			private static string Format(long valueReader)
			{
				string strVal = Convert.ToString(valueReader, 8);
				var buffer = new StringBuilder("8#", 22);
				// Uses the default start index, which is 0 as in the other overloads.
				Utils.AppendWithUnderscores(strVal, buffer, 4);
				return buffer.ToString();
			}
		}

		/// <summary>
		/// TRUE/FALSE rendering for a single bit.
		/// </summary>
		private static class BooleanFormatter
		{
			/// <summary>
			/// With WithTypeQualification the result reads BOOL#TRUE or BOOL#FALSE.
			/// </summary>
			public static string Format(IValueReader valueReader, TypeClass type, Format format, FormatFlags formatflags)
			{
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				string value = FormatBool(valueReader.ReadBool());

				return TypeQualifier.Get(format, type, formatflags) + value;
			}

			private static string FormatBool(bool value) => value ? "TRUE" : "FALSE";
		}

		/// <summary>
		/// Binary rendering with all leading zeros kept.
		/// </summary>
		private static class BinaryFormatter
		{
			/// <summary>
			/// The width comes from the type; a Bool gives 2#0 or 2#1.
			/// </summary>
			public static string Format(IValueReader valueReader, TypeClass type, Format format, FormatFlags formatflags)
			{
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				int nvtSize = Utils.GetBitSize(type);
				string value;

				switch (nvtSize)
				{
					case 1:
						value = FormatBool(valueReader);
						break;

					case 8:
						value = Format(valueReader.ReadByte());
						break;

					case 16:
						value = Format(valueReader.ReadInt16());
						break;

					case 32:
						value = Format(valueReader.ReadInt32());
						break;

					case 64:
						value = Format(valueReader.ReadInt64());
						break;

					default:
						return HexFormatter.Format(valueReader, type, formatflags);
				}

				return TypeQualifier.Get(format, type, formatflags) + value;
			}

			private static string FormatBool(IValueReader valueReader)
			{
				var typeReader = new OperandTypeReader(valueReader);
				return typeReader.ReadBool() ? "2#1" : "2#0";
			}

			private static string Format(byte value)
			{
				// Padding to the full width keeps the leading zeros, and groups of four follow,
				// e.g. 0x05 gives 2#0000_0101.
				string strVal = Convert.ToString(value, 2).PadLeft(8, '0');
				var buffer = new StringBuilder("2#", 80);
				Utils.AppendWithUnderscores(strVal, buffer, 4, 0);
				return buffer.ToString();
			}

			private static string Format(short value)
			{
				// A negative value already yields 16 two's-complement digits, so the padding only
				// changes non-negative values.
				string strVal = Convert.ToString(value, 2).PadLeft(16, '0');
				var buffer = new StringBuilder("2#", 80);
				Utils.AppendWithUnderscores(strVal, buffer, 4, 0);
				return buffer.ToString();
			}

			private static string Format(int value)
			{
				string strVal = Convert.ToString(value, 2).PadLeft(32, '0');
				var buffer = new StringBuilder("2#", 80);
				Utils.AppendWithUnderscores(strVal, buffer, 4, 0);
				return buffer.ToString();
			}

			private static string Format(long value)
			{
				string strVal = Convert.ToString(value, 2).PadLeft(64, '0');
				var buffer = new StringBuilder("2#", 80);
				Utils.AppendWithUnderscores(strVal, buffer, 4);
				return buffer.ToString();
			}
		}

		/// <summary>
		/// IEEE 754 REAL and LREAL rendering; NaN, infinities and subnormals are shown as hex.
		/// </summary>
		private static class RealFormatter
		{
			/// <summary>
			/// Sign-free masks that split the raw bits into the exponent field and the mantissa
			/// field.
			/// </summary>
			private const UInt64 LREAL_EXPONENT_MASK = 0x7FF0000000000000;
			private const UInt64 LREAL_MANTISSA_MASK = 0x000FFFFFFFFFFFFF;
			private const UInt32 REAL_EXPONENT_MASK = 0x7F800000;
			private const UInt32 REAL_MANTISSA_MASK = 0x007FFFFF;
			/// <summary>
			/// G for ordinary values; R (round-trip) near the limits, where G could lose digits.
			/// </summary>
			private const string FORMAT_OPTIONS = "G";
			private const string FORMAT_OPTIONS_CLOSE_TO_ZERO_OR_MAX = "R";

			/// <summary>
			/// Dispatches on the type width, 32 or 64; any other width falls back to hex.
			/// </summary>
			public static string Format(IValueReader valueReader, TypeClass type, Format format, FormatFlags formatflags)
			{
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				switch (Utils.GetBitSize(type))
				{
					case 32:

						return FormatReal(valueReader, type, format, formatflags);

					case 64:

						return FormatLReal(valueReader, type, format, formatflags);

					default:
						return HexFormatter.Format(valueReader, type, formatflags);
				}
			}

			private static string FormatReal(IValueReader valueReader, TypeClass type, Format format, FormatFlags formatflags)
			{
				// The raw bits are read first to check the exponent and mantissa; the rewind lets
				// ReadFloat start again from the first bit.
				UInt32 unsignedRealValue = valueReader.ReadUInt32();
				valueReader.Rewind();

				UInt32 exponent = unsignedRealValue & REAL_EXPONENT_MASK;
				UInt32 mantissa = unsignedRealValue & REAL_MANTISSA_MASK;
				// Non-finite or subnormal bit patterns are never printed as numbers.
				if (!IsAValidReal(exponent, mantissa))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				float realValue = valueReader.ReadFloat();

				// Only the smallest normal exponent with a mantissa below 4 uses round-trip
				// format.
				string formattedVal = RealValueIsVeryCloseToZero(exponent, mantissa)
					? realValue.ToString(FORMAT_OPTIONS_CLOSE_TO_ZERO_OR_MAX, CultureInfo.InvariantCulture)
					: realValue.ToString(FORMAT_OPTIONS, CultureInfo.InvariantCulture);

				return ApplyRealFormat(type, formatflags, formattedVal, format);
			}

			/// <summary>
			/// Zero passes (exponent and mantissa both 0), and so does negative zero, because the
			/// masks ignore the sign bit.
			/// </summary>
			private static bool IsAValidReal(UInt32 exponent, UInt32 mantissa)
			{
				// An exponent with all bits set (infinity or NaN) is not valid
				if (exponent == REAL_EXPONENT_MASK)
				{
					return false;
				}

				// If exponent is zero(and float is not), mantissa needs to be zero
				if (exponent == 0 && mantissa > 0)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// Shifts the exponent field down to its raw value; 1 is the smallest normal exponent.
			/// </summary>
			private static bool RealValueIsVeryCloseToZero(UInt32 exponent, UInt32 mantissa)
			{
				UInt32 exp = exponent >> 23;
				return (exp == 1 && mantissa < 4);
			}

			/// <summary>
			/// Adds a decimal point when none is present: 1 becomes 1.0 and 1E+20 becomes 1.0E+20;
			/// TruncateZeros then trims the mantissa.
			/// </summary>
			private static string ApplyRealFormat(TypeClass type,
												  FormatFlags formatflags,
												  string formattedVal,
												  Format format)
			{
				// Make sure there is a decimal point somewhere in the number
				// - S7 does not accept floats if they contain no decimal point, even though
				//   they are floats

				if (formattedVal.IndexOf('.') == -1)
				{
					int exponentPos = formattedVal.IndexOf('E');
					if (exponentPos > 0)
					{
						formattedVal = formattedVal.Insert(exponentPos, ".0");
					}
					else
					{
						formattedVal += ".0";
					}
				}

				string prefix = TypeQualifier.Get(format, type, formatflags);
				return prefix + TruncateZeros(formattedVal);
			}

			/// <summary>
			/// Same steps as FormatReal for the 64-bit layout.
			/// </summary>
			private static string FormatLReal(IValueReader valueReader, TypeClass type, Format format, FormatFlags formatflags)
			{
				ulong unsignedRealValue = valueReader.ReadUInt64();
				// Rewind needed for the same reason as in FormatReal.
				valueReader.Rewind();

				ulong exponent = unsignedRealValue & LREAL_EXPONENT_MASK;
				ulong mantissa = unsignedRealValue & LREAL_MANTISSA_MASK;
				if (!IsAValidLReal(exponent, mantissa))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				double realValue = valueReader.ReadDouble();

				string formattedVal = LRealValueIsVeryCloseToZeroOrMax(exponent, mantissa)
					? realValue.ToString(FORMAT_OPTIONS_CLOSE_TO_ZERO_OR_MAX, CultureInfo.InvariantCulture)
					: realValue.ToString(FORMAT_OPTIONS, CultureInfo.InvariantCulture);

				return ApplyRealFormat(type, formatflags, formattedVal, format);
			}

			private static bool IsAValidLReal(ulong exponent, ulong mantissa)
			{
				// An exponent with all bits set (infinity or NaN) is not valid
				if (exponent == LREAL_EXPONENT_MASK)
				{
					return false;
				}

				// If exponent is zero(and float is not), mantissa needs to be zero
				if (exponent == 0 && mantissa > 0)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// The smallest normal exponent with a small mantissa, or the largest finite exponent
			/// with a mantissa above the fixed threshold, switches to round-trip format.
			/// </summary>
			private static bool LRealValueIsVeryCloseToZeroOrMax(ulong exponent, ulong mantissa)
			{
				ulong exp = exponent >> 52;
				return (exp == 1 && mantissa < 200) || (exp == 2046 && mantissa > 281474976710651);
			}

			/// <summary>
			/// Only acts on exponent notation: without an E, IndexOf gives -1 and the text is left
			/// unchanged. Offset 3, or 4 with a sign, protects the d.d part.
			/// </summary>
			private static string TruncateZeros(string value)
			{
				// Replace trailing zeros with single zero
				int offset = 3;
				char firstChar = value[0];
				if (firstChar == '-' || firstChar == '+')
				{
					offset++;
				}

				int decimalPointPos = value.IndexOf('E') - 1;

				if (decimalPointPos > offset)
				{
					// Example: 1.5000E+20 gives a decimalPointPos of 5; the loop walks back over
					// zeros to index 3 and removes three characters, giving 1.5E+20.
					if (value[decimalPointPos] == '0')
					{
						// There are trailing zeros
						int pos = decimalPointPos;
						for (int cursor = pos - 1; cursor >= offset; cursor--)
						{
							if (value[cursor] != '0')
							{
								break;
							}

							pos = cursor;
						}

						// Remove the trailing zeros
						value = value.Remove(pos, (1 + decimalPointPos - pos));
					}
				}

				return value;
			}
		}

		/// <summary>
		/// CHAR, STRING, WCHAR and WSTRING rendering with dollar escapes.
		/// </summary>
		private static class TextFormatter
		{
			/// <summary>
			/// Decoder fallback that passes undecodable bytes through as chars with the same code
			/// instead of a replacement char; FormatChar then escapes those in the control ranges
			/// as $XX.
			/// </summary>
			private class PerservingDecoderFallback : DecoderFallback
			{
				public override DecoderFallbackBuffer CreateFallbackBuffer()
				{
					return new PreservingDecoderFallbackBuffer();
				}

				/// <summary>
				/// Each undecodable byte turns into exactly one char.
				/// </summary>
				public override int MaxCharCount => 1;
			}

			private class PreservingDecoderFallbackBuffer : DecoderFallbackBuffer
			{
				private byte[] m_BytesUnknown;

				private int m_Pos;

				/// <summary>
				/// Keeps the bytes and restarts at the first one; returning true makes the decoder
				/// drain them through GetNextChar.
				/// </summary>
				public override bool Fallback(byte[] bytesUnknown, int index)
				{
					this.m_Pos = 0;

					this.m_BytesUnknown = bytesUnknown;

					return true;
				}

				/// <summary>
				/// Returns '\0' once drained, as the DecoderFallbackBuffer contract expects.
				/// </summary>
				public override char GetNextChar()
				{
					if (Remaining <= 0)
					{
						return '\0';
					}

					char ret = (char)this.m_BytesUnknown[this.m_Pos];
					this.m_Pos++;
					return ret;
				}

				/// <summary>
				/// Steps back one byte so the decoder can re-read it; false at the start.
				/// </summary>
				public override bool MovePrevious()
				{
					if (this.m_Pos <= 0)
					{
						return false;
					}

					this.m_Pos--;

					return true;
				}

				/// <summary>
				/// Bytes of the current fallback not yet handed out.
				/// </summary>
				public override int Remaining => this.m_BytesUnknown.Length - this.m_Pos;
			}

			//-------------------
			public static string FormatChar(IValueReader valueReader,
											TypeClass type,
											Format format,
											FormatFlags formatflags,
											Encoding encoding)
			{
				// One byte as a quoted character, e.g. 0x41 gives 'A' and a tab gives '$T'. This
				// path decodes with the plain project encoding, without the preserving fallback.
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var value = new StringBuilder(TypeQualifier.Get(format, type, formatflags));
				value.Append('\'');
				FormatChar(value, encoding, valueReader.ReadByte());
				value.Append('\'');

				return value.ToString();
			}

			public static string FormatCharSequence(IValueReader valueReader,
													TypeClass type,
													FormatFlags formatflags,
													Encoding encoding)
			{
				// Needs a type width of 8, 16, 32 or 64 bits that fits in the reader, because the
				// bytes are rebuilt through ValueReader.
				if (!Utils.DataIsPlausibleNumber(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				string format = TypeQualifier.Get(ValueFormat.CharSeq, type, formatflags);

				// Repacked bytes are reversed on little-endian hosts, so characters come out most
				// significant byte first: DWord 0x41424344 gives 'ABCD'.
				valueReader = new ValueReader(valueReader, type);
				var buffer = Utils.GetBuffer(valueReader, 8, vr => vr.ReadByte(), BitConverter.IsLittleEndian);

				var value = new StringBuilder(format + "'", buffer.Length + 20);

				// Copy of the encoding with the preserving fallback, so bytes the code page cannot
				// map still show up as escapes.
				encoding = Encoding.GetEncoding(encoding.CodePage,
												encoding.EncoderFallback,
												new PerservingDecoderFallback());

				foreach (byte byteVal in buffer)
				{
					FormatChar(value, encoding, byteVal);
				}

				value.Append('\'');

				return value.ToString();
			}

			//-------------------
			public static string FormatString(IValueReader valueReader,
											  TypeClass type,
											  Format format,
											  FormatFlags formatflags,
											  Encoding encoding)
			{
				// Fewer than 16 bits cannot hold the two header bytes (maximum length and actual
				// length).
				if (valueReader.Available < 16)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var typeReader = new OperandTypeReader(valueReader);

				byte maxLength = typeReader.ReadByte();
				byte actualLength = typeReader.ReadByte();

				// An actual length above the maximum marks an invalid header; the whole value is
				// then shown as a hex byte list from its first byte.
				if (actualLength > maxLength)
				{
					valueReader.Rewind();
					return SequenceFormatter.FormatHex(valueReader, type, formatflags);
				}

				byte[] bytes = typeReader.ReadRawString().ToArray();
				
				string value0 = TypeQualifier.Get(format, type, formatflags);

				var value = new StringBuilder(value0, bytes.Length + 2);
				value.Append('\'');
				// Only actualLength bytes are decoded, so unused capacity is not shown: with
				// maximum 10, actual 3 and bytes abc the text is 'abc'.
				FormatString(value, bytes.Take(actualLength).ToArray(), encoding);
				// When the header claims more characters than were read, the literal ends with an
				// ellipsis instead of the closing quote.
				if (actualLength > bytes.Length)
				{
					value.Append('…');
				}
				else
				{
					value.Append('\'');
				}

				return value.ToString();
			}

			//-------------------
			public static string FormatWChar(IValueReader valueReader,
											 TypeClass type,
											 Format format,
											 FormatFlags formatflags)
			{
				// Reads one 16-bit code unit as UTF-16. WCHAR#' is always written, and
				// TypeQualifier returns empty for WChar in this format, so the prefix never
				// appears twice.
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var encoding = Encoding.Unicode;

				string value0 = TypeQualifier.Get(format, type, formatflags);

				var value = new StringBuilder(value0 + "WCHAR#'");
				FormatWChar(value,
							encoding,
							valueReader.ReadUInt16());
				value.Append('\'');

				return value.ToString();
			}

			public static string FormatWCharSequence(IValueReader valueReader,
													 TypeClass type,
													 FormatFlags formatflags)
			{
				// Same width rule as FormatCharSequence, with 16-bit elements.
				if (!Utils.DataIsPlausibleNumber(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				string format = TypeQualifier.Get(ValueFormat.WCharSeq, type, formatflags);

				valueReader = new ValueReader(valueReader, type);
				// Code units are reversed on little-endian hosts so that the most significant unit
				// comes first, as for byte sequences.
				var buffer = Utils.GetBuffer(valueReader, 16, vr => vr.ReadUInt16(), BitConverter.IsLittleEndian);

				var value = new StringBuilder(format + "WCHAR#'", buffer.Length + 20);

				FormatWString(value, buffer);

				value.Append('\'');

				return value.ToString();
			}

			//-------------------
			public static string FormatWString(IValueReader valueReader,
											   TypeClass type,
											   Format format,
											   FormatFlags formatflags)
			{
				// Needs at least the two 16-bit header words, and DataIsPlausible requires a
				// WString's bit count to be a multiple of 16.
				if (valueReader.Available < 32
					|| !Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var typeReader = new OperandTypeReader(valueReader);

				ushort maxLength = typeReader.ReadWord();
				ushort actualLength = typeReader.ReadWord();

				// Same invalid-header rule as FormatString, shown as a hex byte list.
				if (actualLength > maxLength)
				{
					valueReader.Rewind();
					return SequenceFormatter.FormatHex(valueReader, type, formatflags);
				}

				ushort[] words = typeReader.ReadRawWString().ToArray();
				
				string value0 = TypeQualifier.Get(format, type, formatflags);

				// WSTRING#' is always written; with WString format the qualifier is empty, so the
				// prefix is not doubled.
				var value = new StringBuilder(value0 + "WSTRING#'", actualLength + 20);
				FormatWString(value, words.Take(actualLength).ToArray());
				// Truncated values end with an ellipsis, as in FormatString.
				if (actualLength > words.Length)
				{
					value.Append('…');
				}
				else
				{
					value.Append('\'');
				}

				return value.ToString();
			}

			//-------------------
			private static void FormatString(StringBuilder sb, byte[] bytes, Encoding encoding, int index = 0)
			{
				// Decodes the whole byte array at once, so multi-byte code-page sequences become
				// single chars before escaping; index skips leading chars of the decoded text.
				encoding = Encoding.GetEncoding(encoding.CodePage,
												encoding.EncoderFallback,
												new PerservingDecoderFallback());

				string val = encoding.GetString(bytes);

				for (int i = index; i < val.Length; i++)
				{
					FormatChar(sb, val[i]);
				}
			}

			private static void FormatChar(StringBuilder sb, Encoding encoding, byte val)
			{
				char c = encoding.GetChars(new[] { val })[0];
				FormatChar(sb, c);
			}

			//-------------------
			private static void FormatChar(StringBuilder sb, char c)
			{
				// Escaped form first; otherwise the char is written as it is.
				if (GetEscapedChar(c, out string escapedChar))
				{
					sb.Append(escapedChar);
					return;
				}

				sb.Append(c);
			}

			/// <summary>
			/// Dollar escapes: $T, $L, $P, $R, $$ and $'. Other control chars 0x00–0x1F and
			/// 0x7F–0xA0 become $ plus two hex digits, e.g. 0x07 gives $07 and 0x85 gives $85.
			/// </summary>
			private static bool GetEscapedChar(char c, out string escapedChar)
			{
				switch (c)
				{
					case '\t':
						escapedChar = "$T";
						return true;
					case '\n':
						escapedChar = "$L";
						return true;
					case '\f': // formfeed
						escapedChar = "$P";
						return true;
					case '\r':
						escapedChar = "$R";
						return true;
					case '$':
						escapedChar = "$$";
						return true;
					case '\'':
						escapedChar = @"$'";
						return true;
					default:
						if ((c >= 0x00 && c <= 0x1F) || (c >= 0x7F && c <= 0xA0)) // unprintable
						{
							escapedChar = "$" + ((byte)c).ToString("X2");
							return true;
						}
						else
						{
							escapedChar = null;
							return false;
						}
				}
			}

			//-------------------
			private static void FormatWString(StringBuilder sb, IList<UInt16> words, int index = 0)
			{
				// Code units are handled one at a time, so a surrogate pair is written as two
				// escapes rather than one char.
				var encoding = Encoding.Unicode;

				for (int i = index; i < words.Count; i++)
				{
					FormatWChar(sb, encoding, words[i]);
				}
			}

			//-------------------
			private static void FormatWChar(StringBuilder sb, Encoding encoding, ushort val)
			{
				// Surrogate values are taken as chars directly instead of being decoded alone;
				// like every unit from 0xD800 up to 0xFFFF they then become $ plus four hex
				// digits, e.g. 0xD83D gives $D83D.
				char c;
				if (val >= 0xD800 && val <= 0xDFFF)
				{
					c = (char)val;
				}
				else
				{
					// BitConverter gives host-order bytes, which are decoded as UTF-16
					// little-endian.
					c = encoding.GetChars(BitConverter.GetBytes(val))[0];
				}

				switch (c)
				{
					case '\t':
						sb.Append("$T");
						return;
					case '\n':
						sb.Append("$L");
						return;
					case '\f': // formfeed
						sb.Append("$P");
						return;
					case '\r':
						sb.Append("$R");
						return;
					case '$':
						sb.Append("$$");
						return;
					case '\'':
						sb.Append(@"$'");
						return;

					default:
						// Controls without a named escape get four digits here, e.g. 0x07 gives
						// $0007, unlike the two digits on the 8-bit path.
						if ((c >= 0x00 && c <= 0x1F)
							|| (c >= 0x7F && c <= 0xA0)
							|| (c >= 0xD800 && c <= 0xFFFF))
						{
							sb.Append("$" + val.ToString("X4"));
						}
						else
						{
							sb.Append(c);
						}

						return;
				}
			}
		}

		/// <summary>
		/// P# pointer and ANY pointer rendering.
		/// </summary>
		private static class AnyFormatter
		{
			/// <summary>
			/// German-mnemonic area letters, indexed by the low three bits of area bytes 0x80 to
			/// 0x87.
			/// </summary>
			private static readonly string[] s_GerAreaQualifier =
			{
				"P", "E", "A", "M", "DBX", "DIX", "L", "V" // indexed by area & 7
			};

			/// <summary>
			/// International counterparts; only the input and output letters differ from the German
			/// table.
			/// </summary>
			private static readonly string[] s_IntAreaQualifier =
			{
				"P", "I", "Q", "M", "DBX", "DIX", "L", "V" // indexed by area & 7
			};

			/// <summary>
			/// Names indexed by the ANY data-type byte; a byte at or beyond the table length is
			/// shown as hex.
			/// </summary>
			private static readonly string[] s_Types =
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
			};

			private const string NULL = "NULL";

			/// <summary>
			/// Layout is chosen by type width: 32 bits is area plus offset, 48 bits adds a DB
			/// number, 80 bits is a full ANY.
			/// </summary>
			public static string Format(IValueReader valueReader,
										TypeClass type,
										FormatFlags formatflags,
										IMnemonicProvider mnemonicProvider)
			{
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					// formatting is not possible
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				// success stays false for any other width, which leads to the hex fallback.
				bool success = false;
				var buffer = new StringBuilder("P#");

				switch (Utils.GetBitSize(type))
				{
					case 32:
						success = FormatARef(valueReader, buffer, mnemonicProvider);
						break;

					case 48:
						success = FormatPointer(valueReader, buffer, mnemonicProvider);
						break;

					case 80:
						return FormatAny(valueReader, type, formatflags, mnemonicProvider);
				}

				// handle unsuccess formatting
				if (!success)
				{
					// formatting is not possible
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				return buffer.ToString();
			}

			/// <summary>
			/// ANY layout: a marker byte, a data-type byte, a big-endian 16-bit count, then a
			/// 48-bit pointer. Example: DB 5, area 0x84, bit offset 0x50, type 2, count 20 give
			/// P#DB5.DBX10.0 BYTE 20.
			/// </summary>
			private static string FormatAny(IValueReader valueReader,
											TypeClass type,
											FormatFlags formatflags,
											IMnemonicProvider mnemonicProvider)
			{
				byte spcTypeId = valueReader.ReadByte();
				// Any first byte other than 0x10 is shown as hex.
				if (spcTypeId != 0x10)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var datatype = valueReader.ReadByte();
				if (datatype >= s_Types.Length)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				// The count is read big-endian, first byte high.
				var numberOfElements = (UInt16)((valueReader.ReadByte() << 8) | valueReader.ReadByte());
				// The data-type byte is cast to TypeClass and its table default checked; a Number
				// default switches to the L# form.
				if (GetDefaultFormatImpl((TypeClass)datatype) == ValueFormat.Number)
				{
					return FormatAnyNumber(valueReader, type, formatflags, datatype, numberOfElements);
				}

				var buffer = new StringBuilder("P#");
				if (!FormatPointer(valueReader,
								   buffer,
								   mnemonicProvider,
								   out byte area,
								   out uint offset))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				// An all-zero area, offset, type and count is shown as NULL, even though P# text
				// was already built.
				if (area == 0 && offset == 0 && datatype == 0 && numberOfElements == 0)
				{
					return NULL;
				}

				FormatType(datatype, buffer);
				FormatCount(numberOfElements, buffer);

				return buffer.ToString();
			}

			/// <summary>
			/// The 16-bit field at the DB-number position must be zero; the area byte is skipped,
			/// and the offset is printed as a raw number, not as byte.bit.
			/// </summary>
			private static string FormatAnyNumber(IValueReader valueReader,
												  TypeClass type,
												  FormatFlags formatflags,
												  byte datatype,
												  UInt16 numberOfElements)
			{
				ushort area0 = Utils.ReadBigEndianWord(valueReader);
				if (area0 > 0)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				// The area byte is read only to move past it.
				valueReader.ReadByte();

				var buffer = new StringBuilder("L#");

				uint offset = ReadOffset(valueReader);
				buffer.Append(offset.ToString(CultureInfo.InvariantCulture));
				FormatType(datatype, buffer);
				FormatCount(numberOfElements, buffer);

				return buffer.ToString();
			}

			/// <summary>
			/// The type name is taken from s_Types; FormatAny has already checked the index bounds.
			/// </summary>
			private static void FormatType(byte datatype, StringBuilder sb)
			{
				sb.Append(' ');
				sb.Append(s_Types[datatype]);
			}

			private static void FormatCount(ushort numberOfElements, StringBuilder sb)
			{
				sb.Append(' ');
				sb.Append(numberOfElements.ToString(CultureInfo.InvariantCulture));
			}

			/// <summary>
			/// Overload for callers that do not need the area or offset.
			/// </summary>
			private static bool FormatPointer(IValueReader valueReader,
											  StringBuilder sb,
											  IMnemonicProvider mnemonicProvider)
			{
				byte area;
				uint offset;
				return FormatPointer(valueReader,
									 sb,
									 mnemonicProvider,
									 out area,
									 out offset);
			}

			//-------------------
			private static bool FormatPointer(IValueReader valueReader,
											  StringBuilder sb,
											  IMnemonicProvider mnemonicProvider,
											  out byte area,
											  out uint offset)
			{
				// Reads the big-endian DB number, then the area byte; the DB prefix is written
				// before area and offset are checked.
				ushort dbNumber = Utils.ReadBigEndianWord(valueReader);
				area = valueReader.ReadByte();

				if (!FormatDBNumber(dbNumber, area, sb))
				{
					offset = 0;
					return false;
				}

				return FormatARef(valueReader, sb, mnemonicProvider, area, out offset);
			}

			/// <summary>
			/// DB number 0 writes nothing; a non-zero number is allowed only with a classic DB area
			/// (0x84, 0x85) or area 0, and is written as DBn. in front.
			/// </summary>
			private static bool FormatDBNumber(ushort dbNumber, byte area, StringBuilder sb)
			{
				if (dbNumber == 0)
				{
					return true;
				}

				if (dbNumber != 0
					&& !Utils.IsClassicDbArea(area)
					&& area != 0)
				{
					return false;
				}

				sb.Append("DB");
				sb.Append(dbNumber);
				sb.Append('.');

				return true;
			}

			/// <summary>
			/// 32-bit layout: one area byte followed by a 24-bit offset.
			/// </summary>
			private static bool FormatARef(IValueReader valueReader,
										   StringBuilder sb,
										   IMnemonicProvider mnemonicProvider)
			{
				var area = valueReader.ReadByte();

				return FormatARef(valueReader, sb, mnemonicProvider, area);
			}

			private static bool FormatARef(IValueReader valueReader,
										   StringBuilder sb,
										   IMnemonicProvider mnemonicProvider,
										   byte area)
			{
				return FormatARef(valueReader, sb, mnemonicProvider, area, out _);
			}

			//-------------------
			private static bool FormatARef(IValueReader valueReader,
										   StringBuilder sb,
										   IMnemonicProvider mnemonicProvider,
										   byte area,
										   out uint offset)
			{
				// The offset is read only after the area has been accepted; on failure it is
				// reported as 0.
				if (!FormatArea(area, sb, mnemonicProvider))
				{
					offset = 0;
					return false;
				}

				offset = ReadOffset(valueReader);

				return FormatOffset(offset, sb);
			}

			/// <summary>
			/// Three bytes big-endian, e.g. 0x00, 0x00, 0x53 give 83.
			/// </summary>
			private static uint ReadOffset(IValueReader valueReader)
			{
				return (uint)((valueReader.ReadByte() << 16)
							  | (valueReader.ReadByte() << 8)
							  | valueReader.ReadByte());
			}

			private static bool FormatArea(byte area, StringBuilder sb, IMnemonicProvider mnemonicProvider)
			{
				if (area == 0)
				{
					return true;
				}

				if (area < 0x80 || area > 0x87)
				{
					return false;
				}

				Mnemonic mnemonic = mnemonicProvider.GetMnemonic();
				if (mnemonic == Mnemonic.INTERNATIONAL)
				{
					sb.Append(s_IntAreaQualifier[area & 7]);
				}
				else
				{
					sb.Append(s_GerAreaQualifier[area & 7]);
				}

				return true;
			}

			/// <summary>
			/// The offset is a bit address of at most 0x07FFFF; byte = offset &gt;&gt; 3 and bit =
			/// offset &amp; 7, so 83 gives 10.3.
			/// </summary>
			private static bool FormatOffset(uint offset, StringBuilder sb)
			{
				if (offset > 0x07FFFF)
				{
					return false;
				}

				ulong byteoffs = offset >> 3;
				ulong bitoffs = offset & 0x07;

				sb.Append(byteoffs);
				sb.Append('.');
				sb.Append(bitoffs);

				return true;
			}
		}

		/// <summary>
		/// Duration, date, time-of-day and date-time rendering.
		/// </summary>
		private static class TimeFormatter
		{
			/// <summary>
			/// 16-bit S5TIME: bits 12–13 select the time base, and the low 12 bits hold three BCD
			/// digits.
			/// </summary>
			public static string FormatS5Time(IValueReader valueReader,
											  TypeClass type,
											  Format format,
											  FormatFlags formatflags)
			{
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var value = valueReader.ReadUInt16();

				// check for invalid time base or invalid BCD
				if (((value & 0x3fff) > 0x3999) || (!Utils.IsValidBcd(value, 3)))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				ushort timebase = GetS5TimeBase(value);

				// Example: 0x2127 has time base 1000 ms and digits 127, so 127000 ms gives
				// S5T#2M_7S.
				int secValue = ((value >> 8) & 0x0f) * 100 + ((value >> 4) & 0x0f) * 10 + (value & 0x0f);
				int ms = timebase * secValue;

				string value0 = TypeQualifier.Get(format, type, formatflags);

				var sb = new StringBuilder(value0 + "S5T#");

				// Converted to nanoseconds for the shared FormatTimeSpan; the long literal keeps
				// the multiplication in 64 bits.
				FormatTimeSpan(ms * 1000000L, sb, "MS");

				return sb.ToString();
			}

			//-------------------
			public static string FormatTime(IValueReader valueReader,
											TypeClass type,
											Format format,
											FormatFlags formatflags)
			{
				// A 32-bit type is read as signed milliseconds with prefix T#, a 64-bit type as
				// signed nanoseconds with prefix LT#. Example: -90000 ms gives T#-1M_30S, and zero
				// gives T#0MS.
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				switch (Utils.GetBitSize(type))
				{
					case 32:
					{
						int timespan = valueReader.ReadInt32();

						string value0 = TypeQualifier.Get(format, type, formatflags);

						var value = new StringBuilder(value0 + "T#");

						FormatTimeSpan(timespan * 1000000L, value, "MS");

						return value.ToString();
					}

					case 64:
					{
						var timespan = valueReader.ReadInt64();

						string value0 = TypeQualifier.Get(format, type, formatflags);

						var sb = new StringBuilder(value0 + "LT#");

						FormatTimeSpan(timespan, sb, "NS");

						return sb.ToString();
					}
				}

				// Widths other than 32 and 64 bits are shown as hex.
				return HexFormatter.Format(valueReader, type, formatflags);
			}

			//-------------------
			public static string FormatDate(IValueReader valueReader,
											TypeClass type,
											Format format,
											FormatFlags formatflags)
			{
				// A 16-bit day count from 1990-01-01: 0 gives D#1990-01-01 and 365 gives
				// D#1991-01-01.
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var daynr = valueReader.ReadUInt16();

				var date = new DateTime(1990, 1, 1);
				date = date.AddDays(daynr);

				string value0 = TypeQualifier.Get(format, type, formatflags);

				return string.Format("{0}D#{1:D4}-{2:D2}-{3:D2}", value0, date.Year, date.Month, date.Day);
			}

			//-------------------
			public static string FormatTod(IValueReader valueReader,
										   TypeClass type,
										   Format format,
										   FormatFlags formatflags)
			{
				// 32-bit types are milliseconds since midnight, 64-bit types nanoseconds.
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				switch (Utils.GetBitSize(type))
				{
					case 32:
						return FormatTOD(valueReader, type, format, formatflags);

					case 64:
						return FormatLTOD(valueReader, type, format, formatflags);

					default:
						return HexFormatter.Format(valueReader, type, formatflags);
				}
			}

			//-------------------
			public static string FormatDateTime(IValueReader valueReader,
												TypeClass type,
												Format format,
												FormatFlags formatflags)
			{
				// At 64 bits, DT is BCD-coded and other types are nanoseconds since 1970; 96 bits
				// is the DTL record.
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				switch (Utils.GetBitSize(type))
				{
					case 64:
						if (type == TypeClass.DT)
						{
							return FormatDT(valueReader, type, format, formatflags);
						}
						return FormatLDT(valueReader, type, format, formatflags);

					case 96:
						return FormatDTL(valueReader, type, format, formatflags);

					default:
						return HexFormatter.Format(valueReader, type, formatflags);
				}
			}

			//-------------------
			private static string FormatTOD(IValueReader valueReader,
											TypeClass type,
											Format format,
											FormatFlags formatflags)
			{
				// Accepts values below 86,400,000 ms; 45296789 gives TOD#12:34:56.789, and zero
				// milliseconds are left out.
				var value = valueReader.ReadUInt32();

				const uint MS_PER_DAY = 24 * 60 * 60 * 1000;
				if (value > MS_PER_DAY - 1)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				string format0 = TypeQualifier.Get(format, type, formatflags);

				var sb = new StringBuilder(format0 + "TOD#");
				int restVal = (int)value;

				const int MS_PER_HOUR = 60 * 60 * 1000;
				int hours = Math.DivRem(restVal, MS_PER_HOUR, out restVal);
				sb.Append(hours.ToString("D2"));
				sb.Append(':');

				const int MS_PER_MIN = 60 * 1000;
				int mins = Math.DivRem(restVal, MS_PER_MIN, out restVal);
				sb.Append(mins.ToString("D2"));
				sb.Append(':');

				const int MS_PER_SECOND = 1000;
				int secs = Math.DivRem(restVal, MS_PER_SECOND, out restVal);
				sb.Append(secs.ToString("D2"));
				if (restVal > 0)
				{
					sb.Append('.');
					sb.Append(restVal.ToString("D3"));
				}

				return sb.ToString();
			}

			//-------------------
			private static string FormatLTOD(IValueReader valueReader,
											 TypeClass type,
											 Format format,
											 FormatFlags formatflags)
			{
				// Same split in nanoseconds; the fraction is written by AppendSplitSeconds.
				var value = valueReader.ReadUInt64();

				// 24*60*60*1000 still fits in an int; the later long factors keep the full product
				// in 64 bits.
				const ulong NS_PER_DAY = 24 * 60 * 60 * 1000 * 1000L * 1000L;
				if (value > NS_PER_DAY - 1)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				string format0 = TypeQualifier.Get(format, type, formatflags);

				var sb = new StringBuilder(format0 + "LTOD#");
				var restVal = (long)value;

				long hours = Math.DivRem(restVal, 3600000000000L, out restVal);
				sb.Append(hours.ToString("D2"));
				sb.Append(':');

				long mins = Math.DivRem(restVal, 60000000000L, out restVal);
				sb.Append(mins.ToString("D2"));
				sb.Append(':');

				long secs = Math.DivRem(restVal, 1000000000L, out restVal);
				sb.Append(secs.ToString("D2"));

				AppendSplitSeconds(restVal, sb);

				return sb.ToString();
			}

			//-------------------
			private static string FormatDTL(IValueReader valueReader,
											TypeClass type,
											Format format,
											FormatFlags formatflags)
			{
				// Record layout and validity check are left to OperandTypeReader and the record;
				// the output is DTL#YYYY-MM-DD-HH:MM:SS plus any fraction.
				var typeReader = new OperandTypeReader(valueReader);
				var datetimeStruct = typeReader.ReadDTL();

				// check date validity
				if (!datetimeStruct.IsValid(false))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				string format0 = TypeQualifier.Get(format, type, formatflags);

				var sb = new StringBuilder(format0 + "DTL#");
				sb.Append(datetimeStruct.year.ToString("D4"));
				sb.Append('-');
				sb.Append(datetimeStruct.month.ToString("D2"));
				sb.Append('-');
				sb.Append(datetimeStruct.day.ToString("D2"));
				sb.Append('-');

				sb.Append(datetimeStruct.hours.ToString("D2"));
				sb.Append(':');

				sb.Append(datetimeStruct.minutes.ToString("D2"));
				sb.Append(':');

				sb.Append(datetimeStruct.seconds.ToString("D2"));

				AppendSplitSeconds(datetimeStruct.nanoseconds, sb);

				return sb.ToString();
			}

			/// <summary>
			/// Nanoseconds since 1970-01-01 are divided by 100 to get .NET ticks, and the fraction
			/// comes from value % 1e9, so sub-tick digits survive. Example: 1,500,000,000 gives
			/// LDT#1970-01-01-00:00:01.500.
			/// </summary>
			private static string FormatLDT(IValueReader valueReader,
											TypeClass type,
											Format format,
											FormatFlags formatflags)
			{
				var value = valueReader.ReadUInt64();

				// convert nanoseconds since 1970-01-01 to ticks
				long daysSince1970 = (long)(value / 100);

				DateTime date = new DateTime(1970, 1, 1);
				date += TimeSpan.FromTicks(daysSince1970);

				string format0 = TypeQualifier.Get(format, type, formatflags);

				var sb = new StringBuilder(format0 + "LDT#");
				sb.Append(date.Year.ToString("D4"));
				sb.Append('-');
				sb.Append(date.Month.ToString("D2"));
				sb.Append('-');
				sb.Append(date.Day.ToString("D2"));
				sb.Append('-');

				sb.Append(date.Hour.ToString("D2"));
				sb.Append(':');

				sb.Append(date.Minute.ToString("D2"));
				sb.Append(':');

				sb.Append(date.Second.ToString("D2"));

				long remainingNanoseconds = (long)(value % 1000000000);
				AppendSplitSeconds(remainingNanoseconds, sb);

				return sb.ToString();
			}

			/// <summary>
			/// Milliseconds are written once any fraction exists; microsecond and nanosecond
			/// triplets follow only while a lower part is non-zero. Example: 1500 ns gives
			/// .000001500, and 2000 ns gives .000002.
			/// </summary>
			private static void AppendSplitSeconds(long tsNS, StringBuilder sb)
			{
				const int NS_PER_MS = 1000 * 1000;
				const int NS_PER_US = 1000;

				long ms = Math.DivRem(tsNS, NS_PER_MS, out tsNS);
				long us = Math.DivRem(tsNS, NS_PER_US, out tsNS);

				if (ms > 0 || us > 0 || tsNS > 0)
				{
					sb.Append('.');
					sb.Append(ms.ToString("D3"));
				}

				if (us > 0 || tsNS > 0)
				{
					sb.Append(us.ToString("D3"));
				}

				if (tsNS > 0)
				{
					sb.Append(tsNS.ToString("D3"));
				}
			}

			//-------------------
			private static string FormatDT(IValueReader valueReader,
										   TypeClass type,
										   Format format,
										   FormatFlags formatflags)
			{
				// BCD fields: a two-digit year (below 90 means 20xx, otherwise 19xx), month 1–12,
				// day checked against the calendar, hours up to 23, minutes and seconds up to 59,
				// then three BCD digits of milliseconds. Example: year byte 0x89 gives 2089 and
				// 0x90 gives 1990.
				var typeReader = new OperandTypeReader(valueReader);
				var datetimeStruct = typeReader.ReadDateAndTime();

				string format0 = TypeQualifier.Get(format, type, formatflags);

				var sb = new StringBuilder(format0 + "DT#");

				// year
				if (!Utils.DecodeBcd(datetimeStruct.year,
									 2,
									 out ulong tmp))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				tmp += (uint)((tmp < 90) ? 2000 : 1900);
				sb.Append(tmp);

				sb.Append('-');

				if (!Utils.DecodeBcd(datetimeStruct.month, 2, out ulong month)
					|| month < 1
					|| month > 12)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				sb.Append(month.ToString("D2"));

				sb.Append('-');

				if (!Utils.DecodeBcd(datetimeStruct.day,
									 2,
									 out ulong day)
					|| day < 1)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				// The full year is needed so that February 29 is accepted only in leap years.
				Calendar calendar = CultureInfo.InvariantCulture.Calendar;
				int daysInThisMonth = calendar.GetDaysInMonth((int)tmp, (int)month);
				if ((int)day > daysInThisMonth)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				sb.Append(day.ToString("D2"));

				sb.Append('-');

				if (!Utils.DecodeBcd(datetimeStruct.hours,
									 2,
									 out ulong hours)
					|| hours > 23)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				sb.Append(hours.ToString("D2"));

				sb.Append(':');

				if (!Utils.DecodeBcd(datetimeStruct.minutes,
									 2,
									 out ulong minutes)
					|| minutes > 59)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				sb.Append(minutes.ToString("D2"));

				sb.Append(':');

				if (!Utils.DecodeBcd(datetimeStruct.seconds,
									 2,
									 out ulong secs)
					|| secs > 59)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				sb.Append(secs.ToString("D2"));

				// milliseconds
				var ms = (ushort)((datetimeStruct.msecs << 4) | ((byte)datetimeStruct.ms_wd >> 4));

				if (ms > 0)
				{
					// secs is reused to hold the decoded milliseconds.
					if (!Utils.DecodeBcd(ms, 3, out secs))
					{
						return HexFormatter.Format(valueReader, type, formatflags);
					}

					sb.Append('.');
					sb.Append(secs.ToString("D3"));
				}

				return sb.ToString();
			}

			//---- Helpers ----------------------------------------------------------------

			private static ushort GetS5TimeBase(ushort value)
			{
				// Bits 12–13 select 10, 100, 1000 or 10000 ms per unit.
				return (value & 0x3000) switch
				{
					0x1000 => 100,
					0x2000 => 1000,
					0x3000 => 10000,
					_ => 10
				};
			}

			/// <summary>
			/// Zero gives 0 plus the resolution unit; otherwise the sign comes once, then D, H, M,
			/// S, MS, US and NS parts, skipping zero parts and joining with underscores, e.g.
			/// 3,723,000 ms gives 1H_2M_3S.
			/// </summary>
			private static void FormatTimeSpan(long timeInNS, StringBuilder sb, string resolution)
			{
				if (timeInNS == 0)
				{
					sb.Append("0").Append(resolution);
					return;
				}

				if (timeInNS < 0)
				{
					sb.Append('-');
				}

				bool formatted = false;
				timeInNS = AppendTimeComponent(timeInNS, 86400000000000, "D", sb, ref formatted);
				timeInNS = AppendTimeComponent(timeInNS, 3600000000000, "H", sb, ref formatted);
				timeInNS = AppendTimeComponent(timeInNS, 60000000000, "M", sb, ref formatted);
				timeInNS = AppendTimeComponent(timeInNS, 1000000000, "S", sb, ref formatted);
				timeInNS = AppendTimeComponent(timeInNS, 1000000, "MS", sb, ref formatted);
				timeInNS = AppendTimeComponent(timeInNS, 1000, "US", sb, ref formatted);
				AppendTimeComponent(timeInNS, 1, "NS", sb, ref formatted);
			}

			private static long AppendTimeComponent(long timespan, long factor, string unit, StringBuilder sb, ref bool formatted)
			{
				// DivRem keeps the remainder's sign for negative input, so only the printed count
				// is made absolute and the remainder passed on keeps the sign.
				long n = Math.Abs(Math.DivRem(timespan, factor, out timespan));

				if (n > 0)
				{
					if (formatted)
					{
						sb.Append('_');
					}

					sb.Append(n);
					sb.Append(unit);
					formatted = true;
				}

				return timespan;
			}
		}

		private static class NumberFormatter
		{
			/// <summary>
			/// The reader must be 8, 16, 32 or 64 bits wide and the value must fit in 16 bits; the
			/// prefix comes from the type. Example: BlockDB holding 10 gives DB10, and Counter
			/// gives C10 internationally or Z10 in German.
			/// </summary>
			public static string Format(IValueReader valueReader,
										TypeClass type,
										FormatFlags formatflags,
										IMnemonicProvider mnemonicProvider)
			{
				UInt64 nr;

				long nrBits = valueReader.Available;

				switch (nrBits)
				{
					case 8:
						nr = valueReader.ReadByte();
						break;

					case 16:
						nr = valueReader.ReadUInt16();
						break;

					case 32:
						nr = valueReader.ReadUInt32();
						break;

					case 64:
						nr = valueReader.ReadUInt64();
						break;

					default:
						return HexFormatter.Format(valueReader, type, formatflags);
				}

				if (nr > ushort.MaxValue)
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var prefix = new StringBuilder();
				// Types not listed here, including MultiSFB and BlockVAT, are shown as hex.
				switch (type)
				{
					case TypeClass.BlockFB:
						prefix.Append("FB");
						break;

					case TypeClass.BlockFC:
						prefix.Append("FC");
						break;

					case TypeClass.BlockDB:
						prefix.Append("DB");
						break;

					case TypeClass.BlockSDB:
						prefix.Append("SDB");
						break;

					case TypeClass.Counter:
						if (mnemonicProvider.GetMnemonic() == Mnemonic.INTERNATIONAL)
						{
							prefix.Append('C');
						}
						else
						{
							prefix.Append('Z');
						}

						break;

					case TypeClass.Timer:
						prefix.Append('T');
						break;

					case TypeClass.ObjectBlock:
						prefix.Append("OB");
						break;

					case TypeClass.UDT:
						prefix.Append("UDT");
						break;

					case TypeClass.BlockSFB:
						prefix.Append("SFB");
						break;

					case TypeClass.BlockSFC:
						prefix.Append("SFC");
						break;

					default:
						// number in bit area is not supported
						return HexFormatter.Format(valueReader, type, formatflags);
				}

				prefix.Append(nr);
				return prefix.ToString();
			}
		}

		private static class BcdFormatter
		{
			/// <summary>
			/// Three BCD digits from the low 12 bits, with the top nibble ignored, e.g. 0x0123
			/// gives C#123.
			/// </summary>
			public static string FormatS5Count(IValueReader valueReader, TypeClass type, FormatFlags formatflags)
			{
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				var value = valueReader.ReadUInt16();

				string value0 = TypeQualifier.Get(ValueFormat.S5Count, type, formatflags);

				var buffer = new StringBuilder(value0 + "C#");
				if (!Utils.DecodeBcd((ushort)value, 3, buffer))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				return buffer.ToString();
			}

			//-------------------
			public static string Format(IValueReader valueReader, TypeClass type, FormatFlags formatflags)
			{
				// The width comes from the type; for signed BCD the top bit is the sign and the
				// remaining nibbles are digits.
				if (!Utils.DataIsPlausible(type, valueReader))
				{
					return HexFormatter.Format(valueReader, type, formatflags);
				}

				string value0;
				string value;
				StringBuilder buffer;

				int nvtSize = Utils.GetBitSize(type);

				switch (nvtSize)
				{
					case 1:
						value0 = TypeQualifier.Get(ValueFormat.Bcd, type, formatflags);

						value = valueReader.ReadBool() ? value0 + "BCD#1" : value0 + "BCD#0";

						return value;

					case 8:
						byte val8 = valueReader.ReadByte();

						value0 = TypeQualifier.Get(ValueFormat.Bcd, type, formatflags);

						buffer = new StringBuilder(value0 + "BCD#");

						if (FormatBcd8(val8, buffer))
						{
							return buffer.ToString();
						}

						break;

					case 16:
						UInt16 val16 = valueReader.ReadUInt16();

						value0 = TypeQualifier.Get(ValueFormat.Bcd, type, formatflags);

						buffer = new StringBuilder(value0 + "BCD#");

						if (FormatBcd16(val16, buffer))
						{
							return buffer.ToString();
						}

						break;

					case 32:
						UInt32 val32 = valueReader.ReadUInt32();

						value0 = TypeQualifier.Get(ValueFormat.Bcd, type, formatflags);

						buffer = new StringBuilder(value0 + "BCD#");

						if (FormatBcd32(val32, buffer))
						{
							return buffer.ToString();
						}

						break;

					case 64:
						UInt64 val64 = valueReader.ReadUInt64();

						value0 = TypeQualifier.Get(ValueFormat.Bcd, type, formatflags);

						buffer = new StringBuilder(value0 + "BCD#");

						if (FormatBcd64(val64, buffer))
						{
							return buffer.ToString();
						}

						break;
				}

				return HexFormatter.Format(valueReader, type, formatflags);
			}

			/// <summary>
			/// One digit only (the low nibble) and sign bit 0x80, e.g. 0x85 gives BCD#-5; 0x80
			/// gives BCD#0 with no minus.
			/// </summary>
			private static bool FormatBcd8(Byte value, StringBuilder sb)
			{
				if ((value & 0x80) == 0x80)
				{
					if ((value & 0x0F) > 0)
					{
						sb.Append('-');
					}
				}

				return Utils.DecodeBcd(value, 1, sb);
			}

			/// <summary>
			/// Three digits under sign bit 0x8000, e.g. 0x8123 gives BCD#-123.
			/// </summary>
			private static bool FormatBcd16(UInt16 value, StringBuilder sb)
			{
				if ((value & 0x8000) == 0x8000)
				{
					if ((value & 0x0FFF) > 0)
					{
						sb.Append('-');
					}
				}

				return Utils.DecodeBcd(value, 3, sb);
			}

			/// <summary>
			/// Seven digits under the top bit; the minus is written only for a non-zero magnitude.
			/// </summary>
			private static bool FormatBcd32(UInt32 value, StringBuilder sb)
			{
				if ((value & 0x80000000) == 0x80000000)
				{
					if ((value & 0x0FFFFFFF) > 0)
					{
						sb.Append('-');
					}
				}

				return Utils.DecodeBcd(value, 7, sb);
			}

			/// <summary>
			/// Fifteen digits under the top bit, the same sign rule.
			/// </summary>
			private static bool FormatBcd64(UInt64 value, StringBuilder sb)
			{
				if ((value & 0x8000000000000000) == 0x8000000000000000)
				{
					if ((value & 0x0FFFFFFFFFFFFFFF) > 0)
					{
						sb.Append('-');
					}
				}

				return Utils.DecodeBcd(value, 15, sb);
			}
		}

		private static class ReferenceFormatter
		{
			private const string NULL = "NULL";

			private const string REF = "REF";

			private const string UNRESOLVABLE_REF = "---";

			/// <summary>
			/// Decodes the reference and asks the symbol provider for a symbol in the referenced
			/// data block.
			/// </summary>
			public static string Format(IValueReader valueReader,
										ISplType type,
										ISymbolProvider symbolProvider)
			{
				// Implausible data is shown as hex under TypeClass.Poi with no qualifier, whatever
				// the actual type.
				if (!Utils.DataIsPlausible(type.TypeClass, valueReader))
				{
					return HexFormatter.Format(valueReader, TypeClass.Poi, FormatFlags.NoFlags);
				}

				TypeClass typeClass = type.TypeClass;

				switch (typeClass)
				{
					case TypeClass.Poi:
						Reference nativePointer = ReadNativePointer(valueReader);
						return FormatReference(nativePointer, type, symbolProvider);

					case TypeClass.RefToOne:
						Reference refToOne = ReadRefToOne(valueReader, type);
						return FormatReference(refToOne, type, symbolProvider);

					default:
						return HexFormatter.Format(valueReader, TypeClass.Poi, FormatFlags.NoFlags);
				}
			}

			/// <summary>
			/// Decoded reference fields; null means area 0 or a negative offset, and resolvable
			/// also needs a positive bit size and DB number.
			/// </summary>
			private struct Reference
			{
				#region Properties
				public byte Area { get; set; }

				public UInt16 DbNumber { get; set; }

				public int OffsetBits { get; set; }

				public UInt32 BitSize { get; set; }

				public bool IsNull => this.Area == 0 || this.OffsetBits < 0;

				public bool IsResolvable => !IsNull && this.BitSize > 0 && this.DbNumber > 0 && this.OffsetBits >= 0;
				#endregion
			}

			#region Private methods
			/// <summary>
			/// Layout: area byte, one skipped byte, big-endian DB number, big-endian bit offset,
			/// big-endian size in bytes converted to bits; 96 bits in total, matching
			/// GetBitSize(Poi).
			/// </summary>
			private static Reference ReadNativePointer(IValueReader valueReader)
			{
				var area = valueReader.ReadByte();

				valueReader.Seek(valueReader.Tell() + 8); // skip 8 bits

				return new Reference
				{
					Area = area,
					DbNumber = Utils.ReadBigEndianWord(valueReader),
					OffsetBits = (int)Utils.ReadBigEndianDWord(valueReader),
					BitSize = Utils.ReadBigEndianDWord(valueReader) * 8
				};
			}

			/// <summary>
			/// Skips 64 bits, then area, one skipped byte, DB number and offset read in the
			/// reader's own byte order; 128 bits in total. The size comes from the referenced type,
			/// and the cast throws if the type is not an ISplReferenceType.
			/// </summary>
			private static Reference ReadRefToOne(IValueReader valueReader, ISplType type)
			{
				valueReader.Seek(valueReader.Tell() + 64); // skip 8 fields a 8bits

				var area = valueReader.ReadByte();

				valueReader.Seek(valueReader.Tell() + 8); // skip 8 bits

				return new Reference
				{
					Area = area,
					DbNumber = valueReader.ReadUInt16(),
					OffsetBits = valueReader.ReadInt32(),
					BitSize = (uint)Utils.GetBitSize(((ISplReferenceType)type).ReferencedType.TypeClass)
				};
			}

			/// <summary>
			/// Checked in order: NULL, then --- when size or DB number is missing, then ---REF for
			/// other areas or a missing symbol, else REF(symbol).
			/// </summary>
			private static string FormatReference(Reference reference,
												  ISplType type,
												  ISymbolProvider symbolProvider)
			{
				if (reference.IsNull)
				{
					return NULL;
				}

				if (!reference.IsResolvable)
				{
					return UNRESOLVABLE_REF;
				}

				if (!Utils.IsOptimizedDbArea(reference.Area))
				{
					return UNRESOLVABLE_REF + REF;
				}

				string symbol = symbolProvider.GetSymbolFromDataBlock(type,
																	  reference.DbNumber,
																	  (Area)reference.Area,
																	  (uint)reference.OffsetBits,
																	  reference.BitSize);
				if (symbol == null)
				{
					return UNRESOLVABLE_REF + REF;
				}

				return REF + '(' + symbol + ')';
			}
			#endregion
		}

		private static class TypeQualifier
		{
			#region Private fields
			/// <summary>
			/// Prefix constants returned when WithTypeQualification is set.
			/// </summary>
			private const string BOOL = "BOOL#";

			private const string BYTE = "BYTE#";

			private const string WORD = "WORD#";

			private const string DWORD = "DWORD#";

			private const string LWORD = "LWORD#";

			private const string SINT = "SINT#";

			private const string INT = "INT#";

			private const string DINT = "DINT#";

			private const string LINT = "LINT#";

			private const string USINT = "USINT#";

			private const string UINT = "UINT#";

			private const string UDINT = "UDINT#";

			private const string ULINT = "ULINT#";

			private const string REAL = "REAL#";

			private const string LREAL = "LREAL#";

			private const string CHAR = "CHAR#";

			private const string STRING = "STRING#";

			private const string WCHAR = "WCHAR#";

			private const string WSTRING = "WSTRING#";

			private const string S5_TIME = "S5T#";

			private const string TIME = "T#";

			private const string LTIME = "LT#";

			private const string DATE = "D#";

			private const string TOD = "TOD#";

			private const string LTOD = "TOD#";

			private const string DT = "DT#";

			private const string DTL = "DTL#";

			private const string LDT = "LDT#";
			#endregion

			#region Public methods
			/// <summary>
			/// With WithTypeQualification (HasFlag, so combined flags count) returns the type
			/// prefix, e.g. INT#16#00FF. It returns empty when the format's own literal already
			/// carries that prefix, avoiding T#T#, and for types not listed.
			/// </summary>
			public static string Get(Format actualFormat, TypeClass type, FormatFlags formatFlags)
			{
				if (formatFlags.HasFlag(FormatFlags.WithTypeQualification))
				{
					switch (type)
					{
						case TypeClass.Bool:
							return BOOL;

						case TypeClass.Byte:
							return BYTE;

						case TypeClass.Word:
							return WORD;

						case TypeClass.DWord:
							return DWORD;

						case TypeClass.LWord:
							return LWORD;

						case TypeClass.SInt:
							return SINT;

						case TypeClass.Int:
							return INT;

						case TypeClass.DInt:
							return DINT;

						case TypeClass.LInt:
							return LINT;

						case TypeClass.USInt:
							return USINT;

						case TypeClass.UInt:
							return UINT;

						case TypeClass.UDInt:
							return UDINT;

						case TypeClass.ULInt:
							return ULINT;

						case TypeClass.Real:
							return REAL;

						case TypeClass.LReal:
							return LREAL;

						case TypeClass.Char:
							return CHAR;

						case TypeClass.String:
							return STRING;

						case TypeClass.WChar:
							if (actualFormat == ValueFormat.WChar)
							{
								return string.Empty;
							}

							return WCHAR;

						case TypeClass.WString:
							if (actualFormat == ValueFormat.WString)
							{
								return string.Empty;
							}

							return WSTRING;

						case TypeClass.Time:
							if (actualFormat == ValueFormat.Time)
							{
								return string.Empty;
							}

							return TIME;

						// LTime compares with Time because FormatTime also handles 64-bit LTime
						// values under the Time format.
						case TypeClass.LTime:
							if (actualFormat == ValueFormat.Time)
							{
								return string.Empty;
							}

							return LTIME;

						case TypeClass.Date:
							if (actualFormat == ValueFormat.Date)
							{
								return string.Empty;
							}

							return DATE;

						case TypeClass.Tod:
							if (actualFormat == ValueFormat.Tod)
							{
								return string.Empty;
							}

							return TOD;

						// LTod compares with Tod because FormatTod handles both widths.
						case TypeClass.LTod:
							if (actualFormat == ValueFormat.Tod)
							{
								return string.Empty;
							}

							return TOD;

						case TypeClass.DT:
							if (actualFormat == ValueFormat.DT)
							{
								return string.Empty;
							}

							return DT;

						// DTL and LDT compare with DT because FormatDateTime handles them under
						// the DT format.
						case TypeClass.DTL:
							if (actualFormat == ValueFormat.DT)
							{
								return string.Empty;
							}

							return DTL;

						case TypeClass.LDT:
							if (actualFormat == ValueFormat.DT)
							{
								return string.Empty;
							}

							return LDT;

						case TypeClass.S5Time:
							if (actualFormat == ValueFormat.S5Time)
							{
								return string.Empty;
							}

							return S5_TIME;
					}
				}

				return string.Empty;
			}
			#endregion
		}

		private static class Utils
		{
			#region Public methods
			//---------------
			public static bool DataIsPlausible(TypeClass type, IValueReader value)
			{
				// True when the reader holds at least the type's bits, or for String (size 0);
				// WString needs a bit count that is a multiple of 16; unknown types (size -1) are
				// false. Example: Int with 8 bits gives false.
				int nvtSize = GetBitSize(type);
				long availableBits = value.Available;
				bool result0 = nvtSize < 1 || nvtSize > availableBits;
				bool ret;

				if ((nvtSize == 0 && type != TypeClass.WString) || !result0)
				{
					ret = true;
				}
				else if (nvtSize == 0 && type == TypeClass.WString)
				{
					ret = (value.Available % 16) == 0;
				}
				else
				{
					ret = false;
				}

				// Every caller reads from the first bit after this check.
				value.Rewind();
				return ret;
			}

			//---------------
			public static bool IsInteger(TypeClass type)
			{
				// Bool, Char, BCD and time types count as non-integer, so they are never
				// translated.
				switch (type)
				{
					case TypeClass.Byte:
					case TypeClass.USInt:
					case TypeClass.SInt:
					case TypeClass.Int:
					case TypeClass.UInt:
					case TypeClass.Word:
					case TypeClass.DInt:
					case TypeClass.UDInt:
					case TypeClass.DWord:
					case TypeClass.LInt:
					case TypeClass.LWord:
					case TypeClass.ULInt:
						return true;
				}

				return false;
			}

			public static bool IsSignedInteger(TypeClass type)
			{
				// Only these four signed types select signed reads in GetIntegerValue.
				return type == TypeClass.SInt || type == TypeClass.Int || type == TypeClass.DInt || type == TypeClass.LInt;
			}

			//---------------
			public static bool DataIsPlausibleNumber(TypeClass type, IValueReader value)
			{
				// Unlike DataIsPlausible this does not rewind, and it also requires a width of 1,
				// 8, 16, 32 or 64 bits.
				int nvtSize = GetBitSize(type);

				return IsAllowedSimpleTypeSize(nvtSize)
						&& nvtSize <= value.Available;
			}

			//---------------
			public static void AppendWithUnderscores(string val, StringBuilder sb, int spacingDistance = 4, int ixSpacingStart = 0)
			{
				// Groups are counted from the right end, and ixSpacingStart leading characters,
				// such as a sign, are left out of the count. Example: 12345 with distance 4 gives
				// 1_2345.
				int ixFirstSpacing = val.Length - ixSpacingStart - 1;
				int numOfSpacingAvailable = (ixFirstSpacing > 0) ? (ixFirstSpacing / spacingDistance) : (0);

				// underscore rules for first substring:
				int firstSubStringLength = val.Length - numOfSpacingAvailable * spacingDistance;
				//	- first character after 16# (16#ABCD_4321)
				//	- at ixSpacingStart (0 | 1 | 2 | 3) (16#A_BCD4_3210 | 16#A8_B1C2_D4E5_F563)
				//	- also keep remains of full spacingDistance (16#AB_CD43_2101)
				for (int i = 0; i < firstSubStringLength; i++)
				{
					sb.Append(val[i]);
				}

				int keyOp = firstSubStringLength;
				int sinceNum = 0;
				while (keyOp < val.Length)
				{
					if (keyOp > 0 && sinceNum % spacingDistance == 0)
					{
						sb.Append('_');
					}

					sb.Append(val[keyOp]);
					keyOp++;
					sinceNum++;
				}
			}

			//---------------
			public static int GetBitSize(TypeClass type)
			{
				// 0 means variable length (String, WString) and -1 means unknown, e.g. Struct and
				// Void.
				switch (type)
				{
					case TypeClass.Bool:
						return 1;

					case TypeClass.Byte:
					case TypeClass.Char:
					case TypeClass.SInt:
					case TypeClass.USInt:
					case TypeClass.BCD8:
						return 8;

					case TypeClass.Word:
					case TypeClass.Int:
					case TypeClass.Date:
					case TypeClass.S5Time:
					case TypeClass.Int16:
					case TypeClass.BCD16:
					case TypeClass.BlockFB:
					case TypeClass.BlockFC:
					case TypeClass.BlockDB:
					case TypeClass.BlockSDB:
					case TypeClass.MultiSFB:
					case TypeClass.Counter:
					case TypeClass.Timer:
					case TypeClass.BlockSFB:
					case TypeClass.BlockSFC:
					case TypeClass.BlockVAT:
					case TypeClass.ObjectBlock:
					case TypeClass.UDT:
					case TypeClass.UInt:
					case TypeClass.WChar:
						return 16;

					case TypeClass.DWord:
					case TypeClass.DInt:
					case TypeClass.Real:
					case TypeClass.Tod:
					case TypeClass.Time:
					case TypeClass.UDInt:
					case TypeClass.BCD32:
					case TypeClass.ARef:
						return 32;

					case TypeClass.Pointer48:
						return 48;

					case TypeClass.DT:
					case TypeClass.LReal:
					case TypeClass.ULInt:
					case TypeClass.LInt:
					case TypeClass.LWord:
					case TypeClass.LTime:
					case TypeClass.LTod:
					case TypeClass.LDT:
						return 64;

					case TypeClass.Any:
						return 80;

					case TypeClass.DTL:
					case TypeClass.Poi:
						return 96;

					case TypeClass.RefToOne:
						return 128;

					case TypeClass.WString:
					case TypeClass.String:
						return 0;
				}

				return -1;
			}

			/// <summary>
			/// Checks the lowest ctDigits nibbles for values above 9; higher nibbles are ignored,
			/// e.g. 0x3A12 with 3 digits fails.
			/// </summary>
			public static bool IsValidBcd(UInt64 value, byte ctDigits)
			{
				if (ctDigits > 16)
				{
					return false;
				}

				while (ctDigits-- > 0)
				{
					// If the value of one BCD nibble is greater than 9
					if ((value & 0xF) > 9)
					{
						return false;
					}

					value >>= 4;
				}

				return true;
			}

			/// <summary>
			/// Appends the decoded number only on success, so a failure leaves the builder
			/// unchanged.
			/// </summary>
			public static bool DecodeBcd(UInt64 bcdValue, byte ctDigits, StringBuilder sb)
			{
				if (DecodeBcd(bcdValue, ctDigits, out ulong value))
				{
					sb.Append(value);

					return true;
				}

				return false;
			}

			/// <summary>
			/// Lowest nibble first, each weighted by the next power of ten: 0x0123 with 3 digits
			/// gives 123; more than 16 digits is rejected.
			/// </summary>
			public static bool DecodeBcd(UInt64 bcdValue, byte ctDigits, out ulong value)
			{
				value = 0;

				if (ctDigits > 16)
				{
					return false;
				}

				ulong factor = 1;
				for (var i = 0; i < ctDigits; ++i)
				{
					var nibble = (byte)(bcdValue & 0x0F);

					if (nibble > 9)
					{
						return false;
					}

					value += nibble * factor;

					factor *= 10;
					bcdValue >>= 4;
				}

				return true;
			}
			/// <summary>
			/// Reads Available / elementSize whole elements from the current position, drops
			/// leftover bits, and optionally reverses the order.
			/// </summary>
			public static T[] GetBuffer<T>(IValueReader reader, int elementSize,
											Func<IValueReader, T> read,
											bool revers = false)
			{
				var pos = reader.Available / elementSize;
				T[] buffer = new T[pos];
				for (int i=0; i<pos; i++)
				{
					buffer[i] = read(reader);
				}

				if (revers)
				{
					Array.Reverse(buffer);
				}
				return buffer;
			}

			/// <summary>
			/// Checks whether the area byte denotes a classic data block area (DB or DI).
			/// </summary>
			/// <param name="area"></param>
			/// <returns></returns>
			public static bool IsClassicDbArea(byte area)
			{
				// Area bytes 0x84 and 0x85 are accepted in front of a DB number by FormatDBNumber.
				return area is 0x84 or 0x85;
			}

			/// <summary>
			/// Only these area bytes lead to a symbol lookup in ReferenceFormatter.
			/// </summary>
			public static bool IsOptimizedDbArea(byte area)
			{
				return area == 0x8A || area is 0x8B or 0x04;
			}

			/// <summary>
			/// First byte is the high byte: 0x01, 0x02 give 0x0102.
			/// </summary>
			public static UInt16 ReadBigEndianWord(IValueReader valueReader)
			{
				return (UInt16)((valueReader.ReadByte() << 8) | valueReader.ReadByte());
			}

			/// <summary>
			/// Four bytes, most significant first.
			/// </summary>
			public static UInt32 ReadBigEndianDWord(IValueReader valueReader)
			{
				return (UInt32)(valueReader.ReadByte() << 24 | valueReader.ReadByte() << 16
				 | valueReader.ReadByte() << 8 | valueReader.ReadByte());
			}
			#endregion
		}

		/// <summary>
		/// Rebuilds a value in a fresh buffer of the type's width. The value is read at the
		/// reader's width and cast down, so a 32-bit 0x0001FFFF read as an Int keeps 0xFFFF.
		/// </summary>
		private sealed class ValueReader : IValueReader
		{
			private readonly ByteBufferValueReader m_ValueReader;

			#region Constructors
			public ValueReader(IValueReader valueReader, TypeClass type)
			{
				long availableBits = valueReader.Available;
				// Widths other than 1, 8, 16 and 32 bits are read as 64 bits.
				ulong val = availableBits switch
				{
					1 or 8 => valueReader.ReadByte(),
					16 => valueReader.ReadUInt16(),
					32 => valueReader.ReadUInt32(),
					_ => valueReader.ReadUInt64()
				};

				// BitConverter gives host-order bytes, which is why the sequence formatters
				// reverse on little-endian hosts.
				byte[] data = Utils.GetBitSize(type) switch
				{
					1 or 8 => new[] { (byte)val },
					16 => BitConverter.GetBytes((ushort)val),
					32 => BitConverter.GetBytes((uint)val),
					_ => BitConverter.GetBytes(val)
				};

				// All reads, seeks and Available go to this buffer from now on; the source reader
				// is left after the value just read.
				this.m_ValueReader = new ByteBufferValueReader(data);
			}
			#endregion

			#region Public methods
			public bool ReadBool()
			{
				return this.m_ValueReader.ReadBool();
			}

			public byte ReadByte()
			{
				return this.m_ValueReader.ReadByte();
			}

			public sbyte ReadSByte()
			{
				return this.m_ValueReader.ReadSByte();
			}

			public short ReadInt16()
			{
				return this.m_ValueReader.ReadInt16();
			}

			public int ReadInt32()
			{
				return this.m_ValueReader.ReadInt32();
			}

			public Int64 ReadInt64()
			{
				return this.m_ValueReader.ReadInt64();
			}

			public UInt16 ReadUInt16()
			{
				return this.m_ValueReader.ReadUInt16();
			}

			public UInt32 ReadUInt32()
			{
				return this.m_ValueReader.ReadUInt32();
			}

			public UInt64 ReadUInt64()
			{
				return this.m_ValueReader.ReadUInt64();
			}

			public Single ReadFloat()
			{
				return this.m_ValueReader.ReadFloat();
			}

			public Double ReadDouble()
			{
				return this.m_ValueReader.ReadDouble();
			}

			public void Rewind()
			{
				this.m_ValueReader.Rewind();
			}

			public void Seek(long offset)
			{
				this.m_ValueReader.Seek(offset);
			}

			public long Tell()
			{
				return this.m_ValueReader.Tell();
			}

			public long Available => this.m_ValueReader.Available;

			#endregion
		}

		/// <summary>
		/// Encoding source used by the internal constructor and, by default, bound to the project
		/// encoding.
		/// </summary>
		internal delegate Encoding GetEncoding();
	}
}
