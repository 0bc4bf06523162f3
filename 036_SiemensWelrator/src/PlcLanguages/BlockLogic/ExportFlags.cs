namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using System;

	/// <summary>
	/// defines flags which are influencing the export/download behavior
	/// </summary>	
	[Flags]
	public enum ExportFlags
	{
		/// <summary>
		/// No flag at all for export and download to DEV/PLC
		/// </summary>
		None = 0x00000001,
		/// <summary>
		/// Flag which signals that the export will be written to the library
		/// </summary>
		Library = 0x00000002,
		/// <summary>
		/// Flag which signals that the export will be written to the library
		/// and compileunits shall be exported
		/// </summary>
		LibraryWithCompileUnits = 0x00000004,

        /// <summary>
        /// Flag which signals that the block will be exported as global Maastercopy
        /// </summary>
        GlobalLibraryMastercopy = 0x00000008,

        /// <summary>
		/// Flag which signals that the graph block compile units will be exported
		/// </summary>
		GraphBlockCompileUnits = 0x00000010,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		BlockForInstance = 17,
		CreateUnitTypeChild = 18,
		Default = 19,
		Export = 20,
		ExportData = 21,
		FolderExport = 22,
		Full = 23,
		GraphCompileUnit = 24,
		LibraryXML = 25,
		MoveToTypedLibrary = 26,
		MultiFile = 27,
		NamingOnly_NoVersionInformation = 28,
		PlcUserLibrary = 29,
		PortableExport = 30,
		Properties = 31,
		SD7 = 32,
		Source = 33,
		TransportUnit = 34,
		UnitType = 35,
		XML = 36,
	}
}
