namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>What Validator.ValidateNumber finds wrong with a number typed in; Valid where nothing.</summary>
	public enum NumberFormatError
	{
		Valid,
		Empty,
		/// <summary>A character that is no digit, sign, separator or exponent mark.</summary>
		InvalidCharacterN,
		/// <summary>An exponent mark (e or E) where no exponent is allowed, or one without digits after it.</summary>
		InvalidCharacterForE,
		/// <summary>Only allowed characters, but not in the order of a number.</summary>
		InvalidFormat
	}
}
