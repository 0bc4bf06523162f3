/*
 * Reports an ident as invalid exactly when its IsValid call fails, discarding the out value.
 */
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
	internal class IdentUtility
	{
		public bool IsInvalid( IIdent ident )
		{
			return !ident.IsValid( out _ );
		}
	}
}
