namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
	/// <summary>
	/// None is the first value and therefore the default of each of these enums.
	/// </summary>
	public enum SubFeatureDocuments
	{
		None,
		PlcDataExportImportSupport,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		FeatureDoc_MigrationOfUserLibraries = 2,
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
		CardinalityRemoval,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		FbdClassic = 6,
		MlcDeployment = 7,
		S7TemplateImport = 8,
		SplMultiInstanceSupport = 9,
		TextLad = TextLAD,
		ZI_Order_In_Branched_Wire = 11,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		Step2 = 12,
	}
}
