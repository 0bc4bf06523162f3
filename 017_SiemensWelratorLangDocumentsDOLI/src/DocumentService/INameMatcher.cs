namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Provides access to rules for matching entries like variables.
	/// </summary>
	public interface INameMatcher
	{
		/// <summary>
		/// Checks if the given name is matching for a PLC name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>"True" if the given name matches for a PLC name.</returns>
		bool MatchesPlcName(string name);

		/// <summary>
		/// Check if the given name matches for a unit name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>"True" if the given name matches for a unit name.</returns>
		bool MatchesUnitName(string name);
	}
}
