namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>Helpers for the plain texts of text objects.</summary>
	public static class TextUtils
	{
		/// <summary>
		/// The length of a plain text as the device counts it: each newline ("\r\n", "\n" or "\r")
		/// is one character; 0 for no text.
		/// </summary>
		public static int GetTextLength(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}
			return text.Replace("\r\n", "\n").Length;
		}
	}
}
