namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// String helpers of the PLC languages.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>Whether <paramref name="value"/> is null or the empty string.</summary>
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Whether <paramref name="value"/> is null or the empty string.</summary>
		public static bool IsEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Whether <paramref name="value"/> has at least one character.</summary>
		public static bool IsNotEmpty(this string value)
		{
			return !string.IsNullOrEmpty(value);
		}
	}
}
