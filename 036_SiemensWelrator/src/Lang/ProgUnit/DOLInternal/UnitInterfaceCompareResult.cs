namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Invalid means the fingerprints could not be compared; it does not mean the two sides differ.
	/// </summary>
	public enum UnitInterfaceCompareResult
	{
		Equal = 0,
		Different = 1,
		Invalid = 2
	}
}
