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
		None = 0x00000000,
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
		// Members the PLC languages name that this copy lacked (values follow the last one; those the exports test as bits,
		// SD7 and the ones with a hex value, are bits of their own; those handed to exports that test the Library bit,
		// whose sequence value held that bit, take free bits above the highest).
		BlockForInstance = 17,
		CreateUnitTypeChild = 0x00000040,
		Default = 0x00002000,
		Export = 20,
		ExportData = 21,
		FolderExport = 0x00004000,
		Full = 0x00008000,
		GraphCompileUnit = 24,
		LibraryXML = 0x00000080,
		MoveToTypedLibrary = 0x00010000,
		MultiFile = 0x00020000,
		NamingOnly_NoVersionInformation = 28,
		PlcUserLibrary = 0x00000100,
		PortableExport = 0x00040000,
		Properties = 0x00080000,
		SD7 = 32,
		Source = 0x00000200,
		TransportUnit = 0x00000400,
		UnitType = 0x00000800,
		XML = 0x00001000,
	}
}
