using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM
{
	// Access FactoryForIdentDataEOM with a provider because the FLDEOMNet needs to reinitialize its cache
	// before it creates a writer.
	internal interface IFactoryForIdentDataFLDProvider
	{
		/// <summary>
		/// Passing resetCache as true drops cached ident data so a new writer starts fresh.
		/// </summary>
		IFactoryForIdentDataEOM GetFactoryForIdentData(bool resetCache);
		IFactoryForIdentsEOM GetFactoryForIdents(SWImportOptions opnsImportOptions, bool resetCache);
	}
}
