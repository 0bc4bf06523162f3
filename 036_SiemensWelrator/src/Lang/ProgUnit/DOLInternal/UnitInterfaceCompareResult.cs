namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Invalid means the fingerprints could not be compared; it does not mean the two sides differ.
	/// </summary>
	public enum UnitInterfaceCompareResult
	{
		Equal = 0,
		Different = 1,
		Invalid = 2,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		CantCompare = 3,
		InterfaceChangedLegacy = 4,
		NoInterfaceChange = 5,
		NotEqual = 6,
	}
}
