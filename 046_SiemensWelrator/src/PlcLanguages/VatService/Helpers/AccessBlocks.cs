/*
 * Resolves the data block that a global access refers to. The access's ident manager looks up its
 * DB reference ID, the result must be a dependent DB block, and that block's core object is
 * returned.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Helpers
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using Siemens.Welrator.Lang.DOL;
	using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
	using Siemens.Welrator.Lang.VatService;
	using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

	internal class AccessBlocks : IAccessBlocks
	{
		public ICoreObject GetDataBlockCoreObjectFrom(IGlobalAccess globalAccess)
		{
			if (globalAccess == null)
			{
				throw new ArgumentNullException("globalAccess");
			}

			var depDataBlock = globalAccess.IdentManager.Get(globalAccess.DBRefID) as IDepDBBlock;
			// Covers both a missing ident and an ident of another type, since the as-cast yields
			// null in both cases.
			if (depDataBlock == null)
			{
				throw new ArgumentException(
					"Symbolic Autofill: Cannot find depending data block.",
					"globalAccess");
			}

			var dataBlock = depDataBlock.GetBlock();
			return dataBlock;
		}
	}
}
