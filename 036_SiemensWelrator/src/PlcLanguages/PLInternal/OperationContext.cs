using System;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
	/// <summary>
	/// Defines all OperationContexts supported by compile services.
	/// </summary>
	[Flags]
	public enum OperationContext
	{
		/// <summary>
		/// No operation context in use.
		/// </summary>
		None = 0x0,
		
		/// <summary>
		/// ProjectConvert in use.
		/// </summary>
		ProjectConvert = 0x1,
		
		/// <summary>
		/// IfrRegeneration in use.
		/// </summary>
		IfrRegeneration = 0x8,
		
		/// <summary>
		/// ProjectImport in use.
		/// </summary>
		ProjectImport = 0x20,
		
		/// <summary>
		/// ModelConvert in use.
		/// </summary>
		ModelConvert = 0x100,
		
		/// <summary>Same as <see cref="ProjectImport"/>.</summary>
		Import = ProjectImport,
		// Members the PLC languages name that this copy lacked. A context is switched to as a whole and
		// these are compared as whole values: each is a number of its own above the flag bits (from 0x10000),
		// sharing no bit with a member tested as a flag; those tested as flags have a bit of their own.
		BackEnd = 0x10000,
		Browsing = 0x20000,
		CONVERTPROJECT = ProjectConvert,
		Copy = 0x30000,
		CoreObjectUsedWOBinding = 0x40000,
		CreateRefId = 0x50000,
		IdeSymbolImportExport = 0x60000,
		ImportExport = 0x70000,
		LibraryRegeneration = 0x80000,
		Online = 0x90000,
		PIComp = 0xA0000,
		PasteDuringCopy = 0xB0000,
		PasteTypeOrIdbFromImportExport = 0xC0000,
		Shell = 0xD0000,
		SourceInitValFull = 0xE0000,
		SplImportFromPlc = 0xF0000,
		StructuralView = 0x100000,
		SymbolConversion = None,
		UpgradingObjects = 0x2000,
		User = 0x110000,
		// Members the loader, online and Openness code names.
		CoolingStore = 2,
		Load = 4,
		UfadLoad = 16,
		DoBatchOnly = 64,
		MigratingFile = 0x4000,
		// Contexts the block logic checks.
		CopyInProject = 0x120000,
		KnowHowProtected = 0x130000,
		ConvertingWorkingContext = 0x140000,
		ImportFromProject = 0x8000,
		// Contexts the block logic's initialization and notification handlers check (BlockSave is tested as a flag).
		BlockImportRuntime = 0x150000,
		Transformation = 0x160000,
		Unknown = 0x170000,
		RemovePctOnActivation = 0x180000,
		BlockSave = 0x200,
		// As the S7-1500 trace (076) names it (tested as a flag).
		VendorCopy = 0x400,
		// The upload's reading of the blocks (a bit of its own, so no flag test takes it for another context).
		ReadBlockInformation = 0x800,
		// The copy of objects to or from an online device (a bit of its own; the data type initialization skips it).
		OnlineCopy = 0x1000,
		// The work inside a type library (the type library's namespace access allows a rename only there) and in a
		// POU document (a class block is not initialized from its initializer there): numbers of their own.
		IecPLibrary = 0x190000,
		PouDocument = 0x1A0000,
		// The version compare's context, which the block interface's type lookup tests as a flag (a free bit of its own).
		Vcom = 0x80,
	}
}
