/*
 * Builds a key for an ident as the absolute name of its parent block, a colon, then the ident's
 * RefId, so equal RefIds in different blocks stay apart.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Editors.KopFup.FlgLogicFeedbackSynchronizer
{
	internal static class IdentHelper
	{
		public static string GetIdentKey(IIdent ident)
		{
			string parent = string.Empty;

			var p = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(ident.IdentManager.ParentBlock) as PlcLanguages.BlockLogic.IBlock;
			// If the parent block does not resolve to an IBlock, the prefix stays empty and the
			// key begins with the colon.
			if (p is not null)
			{
				parent = PlcLanguages.BlockLogic.IecplUtilities.GetAbsoluteName(p);
			}

			return parent + ":" + ident.RefId;
		}
	}
}
