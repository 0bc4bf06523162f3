/*
 * Determines which attributes of a block interface info ident changed between an old and a new
 * copy. It starts from the base synchronizer's result, then compares seven properties one by one
 * and marks the matching BlockInterfaceInfoAttributes flag dirty for each that differs. Parameter
 * infos go through BlockParameterInfoCompare rather than a plain inequality. The checks are
 * independent, so one call can set several flags.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.BlockInterfaceInfo;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class BlockInterfaceInfoBlSynchronizer_V15 : IdentBlSynchronizer_V15
	{
		protected BlockInterfaceInfoBlSynchronizer_V15()
		{
		}

		public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
		{
			IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);
			// Both idents must implement IBlockInterfaceInfoPrivate; otherwise the casts throw
			// InvalidCastException before any comparison.
			IBlockInterfaceInfoPrivate newBii = (IBlockInterfaceInfoPrivate)newIdent;
			IBlockInterfaceInfoPrivate oldBii = (IBlockInterfaceInfoPrivate)oldIdent;
			if (BlockParameterInfoCompare.BlockParameterInfosAreDifferent(oldBii.BlockParameterInfos, newBii.BlockParameterInfos))
			{
				identAttributes.SetDirty(BlockInterfaceInfoAttributes.BlockParameterInfos);
			}
			if (oldBii.ParameterModified != newBii.ParameterModified)
			{
				identAttributes.SetDirty(BlockInterfaceInfoAttributes.ParameterModified);
			}
			if (oldBii.StructureModified != newBii.StructureModified)
			{
				identAttributes.SetDirty(BlockInterfaceInfoAttributes.StructureModified);
			}
			if (oldBii.InterfaceModified != newBii.InterfaceModified)
			{
				identAttributes.SetDirty(BlockInterfaceInfoAttributes.InterfaceModified);
			}
			if (oldBii.TypeOperandRefId != newBii.TypeOperandRefId)
			{
				identAttributes.SetDirty(BlockInterfaceInfoAttributes.TypeOperandRefId);
			}
			if (oldBii.BlockType != newBii.BlockType)
			{
				identAttributes.SetDirty(BlockInterfaceInfoAttributes.BlockType);
			}
			// Example: if only CreationId differs, only the CreationId flag is added to the base
			// result.
			if (oldBii.CreationId != newBii.CreationId)
			{
				identAttributes.SetDirty(BlockInterfaceInfoAttributes.CreationId);
			}
			return identAttributes;
		}

		public static readonly BlockInterfaceInfoBlSynchronizer_V15 Instance = new BlockInterfaceInfoBlSynchronizer_V15();
	}
}
