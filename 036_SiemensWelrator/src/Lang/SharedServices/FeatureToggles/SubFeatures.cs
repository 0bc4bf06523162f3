namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
	/// <summary>
	/// None is the first value and therefore the default of each of these enums.
	/// </summary>
	public enum SubFeatureDocuments
	{
		None,
		PlcDataExportImportSupport
	}

	public enum SubFeatureTagTable
	{
		None,
		AddNew
	}

	public enum SubFeatureCICD
	{
		None,
		TextLAD,
		TextBRIVOBEX,
		TextFBD,
		S7Templates,
		CardinalityRemoval
	}
}
