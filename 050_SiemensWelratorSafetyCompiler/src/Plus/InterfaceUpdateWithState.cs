/*
 * Wraps another interface updater and records which blocks failed to update, keeping user
 * know-how-protected locked code blocks in one set and all other blocks in a second. Each
 * UpdateBlock call forwards to the wrapped updater, then adds the block to its set on failure or
 * removes it on success. A protected locked code block that updated is put back in its set when
 * one of its instance members depends on a block already recorded as invalid, so update order
 * matters. Reset empties both sets.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
	internal class InterfaceUpdateWithState : IInterfaceUpdateState, IInterfaceUpdate
	{
		private readonly IInterfaceUpdate m_InterfaceUpdate;

		/// <summary>
		/// The set a block goes to is chosen by its protected-and-locked flag at the moment of each
		/// add or remove, so a block whose flag changes between calls can stay in the other set.
		/// </summary>
		private readonly HashSet<IFCodeBlock> m_InvalidUpdatedUserKhpBlocks = new HashSet<IFCodeBlock>();

		private readonly HashSet<IFBlock> m_InvalidUpdatedNonUserKhpBlocks = new HashSet<IFBlock>();

		public InterfaceUpdateWithState(IInterfaceUpdate interfaceUpdate)
		{
			m_InterfaceUpdate = interfaceUpdate;
		}

		public bool UpdateBlock(IFBlock blockBase)
		{
			if (blockBase == null)
			{
				throw new ArgumentNullException("blockBase");
			}
			if (blockBase is IFDataBlock)
			{
				return UpdateBlock(blockBase as IFDataBlock);
			}
			if (blockBase is IFCodeBlock)
			{
				return UpdateBlock(blockBase as IFCodeBlock);
			}
			// Blocks that are neither data blocks nor code blocks are rejected rather than
			// forwarded.
			throw new ArgumentOutOfRangeException("blockBase");
		}

		public bool UpdateBlock(IFDataBlock dataBlock)
		{
			if (dataBlock == null)
			{
				throw new ArgumentNullException("dataBlock");
			}
			if (!m_InterfaceUpdate.UpdateBlock(dataBlock))
			{
				AddToInvalidList(dataBlock);
				return false;
			}
			RemoveFromInvalidList(dataBlock);
			return true;
		}

		public bool UpdateBlock(IFCodeBlock codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			if (!m_InterfaceUpdate.UpdateBlock(codeBlock))
			{
				AddToInvalidList(codeBlock);
				return false;
			}
			// Removal comes first so that the dependency check below can put a protected block
			// back in the set; swapping the two steps would erase that result.
			RemoveFromInvalidList(codeBlock);
			if (codeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
			{
				AddToInvalidListIfOneDependencieIsAlreadyThere(codeBlock);
			}
			return true;
		}

		public void Reset()
		{
			m_InvalidUpdatedUserKhpBlocks.Clear();
			m_InvalidUpdatedNonUserKhpBlocks.Clear();
		}

		public bool ContainsInvalidKhpBlocks => m_InvalidUpdatedUserKhpBlocks.Any();

		/// <summary>
		/// Non-protected code blocks are stored in the same set but are not reported by these
		/// properties.
		/// </summary>
		public bool ContainsInvalidUpdateDataBlock => m_InvalidUpdatedNonUserKhpBlocks.OfType<IFDataBlock>().Any();

		public IEnumerable<IFCodeBlock> InvalidUpdatedUserKhpBlocks => m_InvalidUpdatedUserKhpBlocks;

		public IEnumerable<IFDataBlock> InvalidUpdatedDataBlocks => m_InvalidUpdatedNonUserKhpBlocks.OfType<IFDataBlock>();

		private void AddToInvalidList(IFBlock blockBase)
		{
			IFCodeBlock iFCodeBlock = blockBase as IFCodeBlock;
			if (iFCodeBlock != null && iFCodeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
			{
				m_InvalidUpdatedUserKhpBlocks.Add(iFCodeBlock);
			}
			else
			{
				m_InvalidUpdatedNonUserKhpBlocks.Add(blockBase);
			}
		}

		private void RemoveFromInvalidList(IFBlock blockBase)
		{
			IFCodeBlock iFCodeBlock = blockBase as IFCodeBlock;
			if (iFCodeBlock != null && iFCodeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
			{
				m_InvalidUpdatedUserKhpBlocks.Remove(iFCodeBlock);
			}
			else
			{
				m_InvalidUpdatedNonUserKhpBlocks.Remove(blockBase);
			}
		}

		private void AddToInvalidListIfOneDependencieIsAlreadyThere(IFCodeBlock codeBlock)
		{
			foreach (IFDataMember allMember in from t in codeBlock.BlockInterface.AllMembers
				where t.AreYouA(DataMemberContext.Instance | DataMemberContext.MultiInst)
				select t)
			{
				// The block is added when an instance or multi-instance member has no
				// multi-instance block, or when that block is already in either set.
				if (!allMember.HasMultiInstanceBlock || ((IEnumerable<IOfflineBlockBase>)m_InvalidUpdatedNonUserKhpBlocks).Contains(allMember.MultiInstanceBlock) || ((IEnumerable<IOfflineBlockBase>)m_InvalidUpdatedUserKhpBlocks).Contains(allMember.MultiInstanceBlock))
				{
					m_InvalidUpdatedUserKhpBlocks.Add(codeBlock);
				}
			}
		}
	}
}
