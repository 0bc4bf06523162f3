using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Checks the parts of a formatted text: the format pattern of a tag field against the tag's
	/// data type, and a text object that a property refers to.
	/// <para>
	/// The pattern grammar is the one of the pattern editor's defaults: a binary pattern is made of
	/// '1' (one per bit, e.g. "11111111"), a hexadecimal one of 'F' (one per four bits, "FFFF"), and a
	/// decimal one of '9' (or '0' for a leading zero) with an optional leading 's' for the sign, one
	/// optional '.' and an optional exponent 'e' ("999.999", "s99999", "9.99e99"). Integer tags take
	/// no '.' and no 'e'; unsigned ones take no 's' either (the pattern editor offers the same).
	/// </para>
	/// </summary>
	public class FormattedTextChecker
	{
		/// <summary>Bits of a tag whose size is not known.</summary>
		private const int DefaultBitCount = 32;

		private readonly IContext context;
		private readonly IManager manager;

		public FormattedTextChecker(IContext context, IManager manager)
		{
			this.context = context;
			this.manager = manager;
		}

		public IContext Context
		{
			get { return this.context; }
		}

		public IManager Manager
		{
			get { return this.manager; }
		}

		/// <summary>
		/// Whether the value (a handle of a text object) refers to a text that exists. An empty
		/// handle is valid only when the text is not required.
		/// </summary>
		public bool IsFormattedTextValid(object value, bool required, out MultiLanguageStringData invalidReason, string propertyName, object owner)
		{
			invalidReason = null;
			if (!(value is HmiObjectHandle handle) || handle.IsEmpty)
			{
				if (required)
				{
					invalidReason = new MultiLanguageStringData("FormattedText.Required", typeof(FormattedTextChecker), propertyName);
					return false;
				}
				return true;
			}
			IHmiObject text = this.context == null ? null : handle.GetHmiObject(this.context);
			if (text == null)
			{
				invalidReason = new MultiLanguageStringData("FormattedText.NotFound", typeof(FormattedTextChecker), propertyName);
				return false;
			}
			return true;
		}

		public static bool CheckFormatPatternBinary(HmiObjectHandle tagHandle, IContext context, string pattern)
		{
			return CheckFormatPatternBinary(tagHandle, context, pattern, out MultiLanguageStringData _);
		}

		/// <summary>A binary pattern: only '1', at most one per bit of the tag.</summary>
		public static bool CheckFormatPatternBinary(HmiObjectHandle tagHandle, IContext context, string pattern, out MultiLanguageStringData invalidReason)
		{
			return CheckRepeated(pattern, '1', GetBitCount(tagHandle, context), out invalidReason);
		}

		public static bool CheckFormatPatternHex(HmiObjectHandle tagHandle, IContext context, string pattern)
		{
			return CheckFormatPatternHex(tagHandle, context, pattern, out MultiLanguageStringData _);
		}

		/// <summary>A hexadecimal pattern: only 'F', at most one per four bits of the tag.</summary>
		public static bool CheckFormatPatternHex(HmiObjectHandle tagHandle, IContext context, string pattern, out MultiLanguageStringData invalidReason)
		{
			return CheckRepeated(pattern, 'F', Math.Max(1, GetBitCount(tagHandle, context) / 4), out invalidReason);
		}

		public static bool CheckFormatPatternDecimal(HmiObjectHandle tagHandle, IContext context, string pattern)
		{
			return CheckFormatPatternDecimal(tagHandle, context, pattern, out MultiLanguageStringData _);
		}

		/// <summary>
		/// A decimal pattern: '9' or '0' digits, an optional leading 's', one optional '.' and an
		/// optional exponent 'e' followed by digits. Integer tags take no '.' or 'e', unsigned tags
		/// no 's'.
		/// </summary>
		public static bool CheckFormatPatternDecimal(HmiObjectHandle tagHandle, IContext context, string pattern, out MultiLanguageStringData invalidReason)
		{
			invalidReason = null;
			bool isInt = context != null && IsIntTagConnected(context, tagHandle);
			bool isUInt = context != null && IsUIntTagConnected(context, tagHandle);
			bool valid = !string.IsNullOrEmpty(pattern);
			int digitsBeforeExponent = 0;
			int digitsAfterExponent = 0;
			bool point = false;
			bool exponent = false;
			for (int i = 0; valid && i < pattern.Length; i++)
			{
				char c = pattern[i];
				switch (c)
				{
					case '9':
					case '0':
						if (exponent)
						{
							digitsAfterExponent++;
						}
						else
						{
							digitsBeforeExponent++;
						}
						break;
					case 's':
						valid = i == 0 && !isUInt;
						break;
					case '.':
						valid = !point && !exponent && !isInt;
						point = true;
						break;
					case 'e':
						valid = !exponent && digitsBeforeExponent > 0 && !isInt;
						exponent = true;
						break;
					default:
						valid = false;
						break;
				}
			}
			valid = valid && digitsBeforeExponent > 0 && (!exponent || digitsAfterExponent > 0);
			if (!valid)
			{
				invalidReason = new MultiLanguageStringData("FormatPattern.InvalidReason", typeof(FormattedTextChecker), pattern ?? string.Empty);
			}
			return valid;
		}

		/// <summary>Whether the tag is of a signed or unsigned integer type.</summary>
		public static bool IsIntTagConnected(IContext context, HmiObjectHandle tagHandle)
		{
			InternalDataTypes? type = GetInternalDataType(context, tagHandle);
			switch (type)
			{
				case InternalDataTypes.Bitarr16_c:
				case InternalDataTypes.Bitarr8_c:
				case InternalDataTypes.Int16_c:
				case InternalDataTypes.Int32_c:
				case InternalDataTypes.Int8_c:
				case InternalDataTypes.Struct_c:
					return true;
				default:
					return IsUIntTagConnected(context, tagHandle);
			}
		}

		/// <summary>Whether the tag is of an unsigned integer type.</summary>
		public static bool IsUIntTagConnected(IContext context, HmiObjectHandle tagHandle)
		{
			InternalDataTypes? type = GetInternalDataType(context, tagHandle);
			switch (type)
			{
				case InternalDataTypes.Bitarr8_uc:
				case InternalDataTypes.UInt16_c:
				case InternalDataTypes.UInt32_c:
				case InternalDataTypes.UInt8_c:
					return true;
				default:
					return false;
			}
		}

		private static bool CheckRepeated(string pattern, char place, int maxPlaces, out MultiLanguageStringData invalidReason)
		{
			invalidReason = null;
			bool valid = !string.IsNullOrEmpty(pattern) && pattern.Length <= maxPlaces;
			for (int i = 0; valid && i < pattern.Length; i++)
			{
				valid = pattern[i] == place;
			}
			if (!valid)
			{
				invalidReason = new MultiLanguageStringData("FormatPattern.InvalidReason", typeof(FormattedTextChecker), pattern ?? string.Empty);
			}
			return valid;
		}

		private static IDataTypeInfoService GetDataTypeInfo(IContext context, HmiObjectHandle tagHandle)
		{
			if (context == null || tagHandle.IsEmpty)
			{
				return null;
			}
			IServiceProvider services = tagHandle.GetHmiObject(context) as IServiceProvider;
			return services?.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
		}

		private static InternalDataTypes? GetInternalDataType(IContext context, HmiObjectHandle tagHandle)
		{
			IDataTypeInfoService info = GetDataTypeInfo(context, tagHandle);
			return info == null ? (InternalDataTypes?)null : (InternalDataTypes)info.InternalDataType;
		}

		/// <summary>The bits of the tag's value (32 when the tag or its size is not known).</summary>
		private static int GetBitCount(HmiObjectHandle tagHandle, IContext context)
		{
			IDataTypeInfoService info = GetDataTypeInfo(context, tagHandle);
			return info == null || info.ByteCount <= 0 ? DefaultBitCount : info.ByteCount * 8;
		}
	}
}
