namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	

	/// <summary>
	/// None must stay 0 so that a default ConstantValueParserResult reads as success; the other
	/// members take implicit values by position.
	/// </summary>
	public enum ConstantValueParserError
	{
		/// <summary> The default value, 
		/// which indicates no error</summary>
		None = 0,

		/// <summary>
		/// Underscores are a forbidden value token.
		/// </summary>
		ValueWithInvalidUnderscore,
		/// <summary>
		/// The value is in the wrong format. The parser could either ignore an 
		/// error or be way too confused to make sense of the parts he tried to 
		/// interpret.
		/// </summary>
		WrongFormatOfValue,
		/// <summary>
		/// The conversion of the value into the specified type resulted in an 
		/// OverflowException
		/// </summary>
		ValueIsOutsideTheRangeOfDataType,
		/// <summary>
		/// The parser tried to interpret the given prefix/postfix, but 
		/// recognized it as invalid.
		/// </summary>
		InvalidTypeOrBasePrefix,
		/// <summary>
		/// The value is not interpretable as the expected type, mostly due to a 
		/// FormatException or ArgumentException.
		/// </summary>
		ValueIsInvalid,
		/// <summary>
		/// This parser error is used by the HMI-DBE Parser implementations
		/// </summary>
		ValueIsInvalid_DBECommonParser,
		/// <summary>
		/// This parser error is used by the HMI-DBE Parser implementations
		/// </summary>
		InputMismatch_DBECommonParser,
		/// <summary>
		/// This parser error is used by the HMI-DBE Parser implementations
		/// </summary>
		WrongIntegerFormatOfValue_DBECommonParser,
		/// <summary>
		/// This parser error is used by the HMI-DBE Parser implementations
		/// </summary>
		WrongFormatOfValue_DBECommonParser,
		/// <summary>
		/// The value follows from position, so inserting a member above shifts this and every later
		/// member.
		/// </summary>
		ValueDoesNotMatchExpectedType,
		/// <summary>
		/// This parser error is used by the HMI-DBE Parser implementations
		/// </summary>
		UnSupportedValueOrType
	}
}
