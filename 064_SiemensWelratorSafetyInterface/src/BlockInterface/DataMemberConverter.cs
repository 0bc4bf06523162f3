/*
 * Turns a member's value into display text according to its operand type class. A table built in
 * the constructor maps each supported type class to a formatter. Integer types become plain
 * decimal text after conversion to the matching .NET integer width, Bool becomes lowercase true or
 * false, bit-string types become prefixed hexadecimal, and Dtl values become a DTL# literal. Type
 * classes missing from the table fall back to the value's own ToString.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;

namespace Siemens.Welrator.Safety.Interface.BlockInterface
{
	internal class DataMemberConverter : IDataMemberConverter
	{
		/// <summary>
		/// Keyed by type class, so each type class has at most one formatter; GetStringValue uses
		/// plain text for any key not listed.
		/// </summary>
		private readonly Dictionary<TypeClass, Func<object, string>> m_ValueFormater;

		public DataMemberConverter()
		{
			this.m_ValueFormater = new Dictionary<TypeClass, Func<object, string>>
			{
				{ TypeClass.SInt, this.SIntDecimalFormatter },
				{ TypeClass.USInt, this.USIntDecimalFormatter },
				{ TypeClass.Int, this.IntDecimalFormatter },
				{ TypeClass.UInt, this.UIntDecimalFormatter },
				{ TypeClass.DInt, this.DIntDecimalFormatter },
				{ TypeClass.UDInt, this.UDIntDecimalFormatter },
				{ TypeClass.LInt, this.LIntDecimalFormatter },
				{ TypeClass.ULInt, this.ULIntDecimalFormatter },
				{ TypeClass.Bool, this.BoolFormatter },
				{ TypeClass.Byte, this.ByteHexFormatter },
				{ TypeClass.Word, this.WordHexFormatter },
				{ TypeClass.DWord, this.DWordHexFormatter },
				{ TypeClass.LWord, this.LWordHexFormatter },
				{ TypeClass.Dtl, this.DtlFormater }
			};
		}

		public string GetStringValue(TypeClass operandType, object value)
		{
			// Null is rejected before the lookup, so neither a formatter nor the fallback ever
			// receives null.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			Func<object, string> formater;
			if (this.m_ValueFormater.TryGetValue(operandType, out formater))
			{
				return formater(value);
			}

			return $"{value}";
		}

		private string SIntDecimalFormatter(object value)
		{
			// Convert.ToSByte throws OverflowException for values outside -128 to 127, e.g. 200
			// for an SInt; the other integer formatters narrow to their own ranges the same way.
			var converted = System.Convert.ToSByte(value);
			return DecimalFormatter(converted);
		}

		private string USIntDecimalFormatter(object value)
		{
			var converted = System.Convert.ToByte(value);
			return DecimalFormatter(converted);
		}

		private string IntDecimalFormatter(object value)
		{
			var converted = System.Convert.ToInt16(value);
			return DecimalFormatter(converted);
		}

		private string UIntDecimalFormatter(object value)
		{
			var converted = System.Convert.ToUInt16(value);
			return DecimalFormatter(converted);
		}

		private string DIntDecimalFormatter(object value)
		{
			var converted = System.Convert.ToInt32(value);
			return DecimalFormatter(converted);
		}

		private string UDIntDecimalFormatter(object value)
		{
			var converted = System.Convert.ToUInt32(value);
			return DecimalFormatter(converted);
		}

		private string LIntDecimalFormatter(object value)
		{
			var converted = System.Convert.ToInt64(value);
			return DecimalFormatter(converted);
		}

		private string ULIntDecimalFormatter(object value)
		{
			var converted = System.Convert.ToUInt64(value);
			return DecimalFormatter(converted);
		}

		private string BoolFormatter(object value)
		{
			// Produces lowercase literals, unlike bool.ToString, which yields True or False.
			return System.Convert.ToBoolean(value) ? "true" : "false";
		}

		private string DecimalFormatter<T>(T value)
		{
			return $"{value}";
		}

		private string ByteHexFormatter(object value)
		{
			var converted = System.Convert.ToByte(value);
			return HexFormatter(converted, "B");
		}

		private string WordHexFormatter(object value)
		{
			var converted = System.Convert.ToUInt16(value);
			return HexFormatter(converted, "W");
		}

		private string DWordHexFormatter(object value)
		{
			var converted = System.Convert.ToUInt32(value);
			return HexFormatter(converted, "DW");
		}

		private string LWordHexFormatter(object value)
		{
			var converted = System.Convert.ToUInt64(value);
			return HexFormatter(converted, "LW");
		}

		/// <summary>
		/// Renders uppercase hex without padding, e.g. a Word of 255 gives W#16#FF and a Byte of 10
		/// gives B#16#A.
		/// </summary>
		private string HexFormatter<T>(T value, string prefix) where T : IFormattable
		{
			return $"{prefix}#16#{value:X}";
		}

		private string DtlFormater(object value)
		{
			// The value must be a boxed long holding DateTime ticks; any other boxed type makes
			// this cast throw InvalidCastException.
			var date = new DateTime((long)value);
			// Only the Kind is relabelled as UTC; the clock time itself is not shifted.
			date = DateTime.SpecifyKind(date, DateTimeKind.Utc);

			// Date and time fields are written without zero padding, while the sub-second part
			// comes from DtlConverter and is padded to nine digits.
			return $"DTL#{date.Year}-{date.Month}-{date.Day}-{date.Hour}:{date.Minute}:{date.Second}.{DtlConverter.GetNanoSecondsFor(date):d9}";
		}
	}
}
