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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		BackEnd = 257,
		Browsing = 258,
		CONVERTPROJECT = ProjectConvert,
		Copy = 260,
		CoreObjectUsedWOBinding = 261,
		CreateRefId = 262,
		IdeSymbolImportExport = 263,
		ImportExport = 264,
		LibraryRegeneration = 265,
		Online = 266,
		PIComp = 267,
		PasteDuringCopy = 268,
		PasteTypeOrIdbFromImportExport = 269,
		Shell = 270,
		SourceInitValFull = 271,
		SplImportFromPlc = 272,
		StructuralView = 273,
		SymbolConversion = 274,
		UpgradingObjects = 0x2000,
		User = 276,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		CoolingStore = 2,
		Load = 4,
		UfadLoad = 16,
		DoBatchOnly = 64,
		MigratingFile = 0x80,
		// Contexts the block logic checks (values after the highest; ImportFromProject, MigratingFile and UpgradingObjects,
		// which the contexts test as flags, have bits of their own).
		CopyInProject = 278,
		KnowHowProtected = 279,
		ConvertingWorkingContext = 280,
		ImportFromProject = 0x4000,
		// Contexts the block logic's initialization and notification handlers check (BlockSave is tested as a flag).
		BlockImportRuntime = 282,
		Transformation = 283,
		Unknown = 284,
		RemovePctOnActivation = 285,
		BlockSave = 0x200,
		// As the S7-1500 trace (076) names it (tested as a flag).
		VendorCopy = 0x400,
		// The upload's reading of the blocks (a bit of its own, so no flag test takes it for another context).
		ReadBlockInformation = 0x800,
		// The copy of objects to or from an online device (a bit of its own; the data type initialization skips it).
		OnlineCopy = 0x1000,
	}
}
