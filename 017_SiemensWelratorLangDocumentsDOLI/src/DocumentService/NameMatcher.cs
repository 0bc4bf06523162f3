using System.Text.RegularExpressions;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// The naming rules of PLC names and unit names: 1 to 128 characters, letters (A-Z, a-z), digits
	/// and underscores, not starting with a digit.
	/// </summary>
	public sealed class NameMatcher : INameMatcher
	{
		private static readonly Regex s_Name = new Regex("^[A-Za-z_][A-Za-z0-9_]{0,127}\\z", RegexOptions.CultureInvariant);

		/// <inheritdoc/>
		public bool MatchesPlcName(string name)
		{
			return name != null && s_Name.IsMatch(name);
		}

		/// <inheritdoc/>
		public bool MatchesUnitName(string name)
		{
			return name != null && s_Name.IsMatch(name);
		}
	}
}
