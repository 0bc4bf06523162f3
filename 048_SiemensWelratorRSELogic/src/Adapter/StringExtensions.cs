namespace Siemens.Welrator.Rse.Logic.Adapter
{
	/// <summary>The adapters' comparisons of texts, as extensions of the text.</summary>
	public static class StringExtensions
	{
		/// <summary>Whether the text starts with the value, compared with the invariant culture; false for a null text.</summary>
		public static bool StartsWithInvariantCulture(this string text, string value)
		{
			return DnnModule.StartsWithInvariantCulture(text, value);
		}
	}
}
