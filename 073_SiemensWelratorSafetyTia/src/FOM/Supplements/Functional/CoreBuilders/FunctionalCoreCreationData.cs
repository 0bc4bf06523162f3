/*
 * Holds what a block-extension builder needs to create one supplement: the block's identity, its
 * encapsulated core object and the offline block itself, and answers type questions about that
 * block. Instances come only from the static factory, since the constructor is private.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using DatablockType = global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
	internal class FunctionalCoreCreationData
	{
		public ICoreObject FailsafeIecplBlock { get; private set; }

		public FBlockIdentity FBlockIdentity { get; private set; }

		public IOfflineBlockBase Block { get; private set; }

		public bool IsFBlock
		{
			get
			{
				// Decided by the runtime type of Block alone; a null Block gives false.
				return Block is IFBlock;
			}
		}

		public bool IsCodeBlock
		{
			get
			{
				// IsCodeBlock and IsDataBlock ask the core object, not Block, and the factory
				// guarantees that object is not null.
				return FailsafeIecplBlock.IsTypeOf(typeof(CodeBlockData));
			}
		}

		public bool IsDataBlock
		{
			get
			{
				return FailsafeIecplBlock.IsTypeOf(typeof(DataBlockData));
			}
		}

		public bool IsInstanceDb
		{
			get
			{
				return DbIsTypeOf(DatablockType.Instance);
			}
		}

		private bool DbIsTypeOf(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType datablockType)
		{
			Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock = Block.ExtractEncapsulatedBlock<Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock>();
			if (dataBlock == null || dataBlock.DatablockType.Type != datablockType)
			{
				if (dataBlock != null)
				{
					return dataBlock.DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Global;
				}
				return false;
			}
			return true;
		}

		private FunctionalCoreCreationData()
		{
		}

		/// <summary>
		/// Only the identity and the core object are checked, so Block may be null here; IsFBlock
		/// then returns false.
		/// </summary>
		public static FunctionalCoreCreationData CreateFunctionalCreationData(FBlockIdentity fBlockIdentity, ICoreObject failsafeIecplBlock, IOfflineBlockBase fBlock)
		{
			if (fBlockIdentity == null)
			{
				throw new System.ArgumentNullException("fBlockIdentity");
			}
			if (failsafeIecplBlock == null)
			{
				throw new System.ArgumentNullException("failsafeIecplBlock");
			}
			return new FunctionalCoreCreationData
			{
				FailsafeIecplBlock = failsafeIecplBlock,
				FBlockIdentity = fBlockIdentity,
				Block = fBlock
			};
		}
	}
}
