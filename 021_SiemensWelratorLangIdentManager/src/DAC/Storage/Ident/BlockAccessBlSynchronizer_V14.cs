/*
 * Compares the block-access data behind an old and a new ident. When their TypeOperandRefID values
 * differ, it marks TypeOperandRefId dirty on top of whatever the base synchronizer already marked.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class BlockAccessBlSynchronizer_V14 : WelratorStorageBlSynchronizer_V14
	{
		protected BlockAccessBlSynchronizer_V14()
		{
		}

		public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
		{
			IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);
			// Both idents must implement IIdentPrivate and carry TempBlockAccessData; otherwise
			// these casts throw InvalidCastException before any flag is set.
			TempBlockAccessData tempBlockAccessData = (TempBlockAccessData)((IIdentPrivate)newIdent).IdentData;
			if (((TempBlockAccessData)((IIdentPrivate)oldIdent).IdentData).TypeOperandRefID != tempBlockAccessData.TypeOperandRefID)
			{
				identAttributes.SetDirty(DACPrivate.DataAbstraction.BlockAttributes.TypeOperandRefId);
			}
			return identAttributes;
		}

		public static readonly BlockAccessBlSynchronizer_V14 Instance = new BlockAccessBlSynchronizer_V14();
	}
}
