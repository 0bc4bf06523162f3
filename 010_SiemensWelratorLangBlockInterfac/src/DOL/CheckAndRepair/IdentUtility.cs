/*
 * Reports whether an identifier fails its own validity check, discarding the dynamic flag that the
 * check also returns.
 */
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
	internal class IdentUtility
	{
		public bool IsInvalid(IIdent ident)
		{
			return !ident.IsValid(out var isDynamic);
		}
	}
}
