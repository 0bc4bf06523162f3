/*
 * Resolves a global access to the core object of its data block.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.VatService.Helpers
{
	internal interface IAccessBlocks
	{
		ICoreObject GetDataBlockCoreObjectFrom(IGlobalAccess globalAccess);
	}
}
