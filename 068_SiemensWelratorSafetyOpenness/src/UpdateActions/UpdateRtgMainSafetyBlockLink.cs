using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness.UpdateActions
{
	/// <summary>
	/// This update-action is for important safety data structures which are referenced in 
	/// the RuntimeGroup safety container.
	/// I.e. the property block wizards create a not yet saved RuntimeGroup safety container.
	/// After executing and applying this wizzard specific settings may changes (like naming).
	/// Using openness the name stays always the same - hence we need to reset the links properly.
	/// Another use case is automatic assignments in multi-instance situations such 
	/// MainIDB which will not be recognized otherwise.
	/// </summary>
	internal class UpdateRtgMainSafetyBlockLink : IOpnsUpdateAction
	{
		private readonly IRuntimegroupLogic m_RuntimeGroupLogic;
		private readonly IFBlock m_Block;

		public UpdateRtgMainSafetyBlockLink(IFBlock block, IRuntimegroupLogic runtimeGroupLogic)
		{
			m_RuntimeGroupLogic = runtimeGroupLogic ?? throw new ArgumentNullException(nameof(runtimeGroupLogic));
			m_Block = block ?? throw new ArgumentNullException(nameof(block));
		}

		/// <summary>
		/// Only empty links are filled; existing main safety block or IDB assignments in a runtime
		/// group are never replaced.
		/// </summary>
		public void DoUpdate()
		{
			foreach (IFRuntimegroup rtg in m_Block.FCpu.FailsafeProgram.Runtimegroups)
			{
				// Update MainSafetyBlock
				if (!rtg.MainBlocks.HasMainSafetyBlock)
				{
					// The block becomes main safety block only when number and type both match the
					// group's program block and the runtime-group logic lists it as valid.
					if (m_Block.BlockNumber.Equals(rtg.MainBlocks.ProgramBlockNumber))
					{
						if (((int)m_Block.BlockType).Equals(rtg.MainBlocks.ProgramblockType)
							&& IsMainSafetyAllowed(m_Block, rtg))
						{
							rtg.MainBlocks.MainSafetyBlock = m_Block;
						}
					}
				}

				// Update MainSafetyIDB
				if (!rtg.MainBlocks.HasMainSafetyIDB)
				{
					// For the IDB, the validity check is made on its function block, not on the
					// data block itself.
					if (m_Block.BlockNumber.Equals(rtg.MainBlocks.ProgramBlockIdbNumber)
						&& m_Block is IFInstanceDataBlock idb
						&& idb.HasFunctionBlock
						&& IsMainSafetyAllowed(idb.FunctionBlock, rtg))
					{
						rtg.MainBlocks.MainSafetyIDB = (IFInstanceDataBlock)m_Block;
					}
				}
			}
		}


		private bool IsMainSafetyAllowed(IFBlock block, IFRuntimegroup rtg)
		{
			// Matches by block name in the set of valid main safety blocks for the block's CPU and
			// group.
			return m_RuntimeGroupLogic.BlocksFinder.FindAllValidMainSafetyBlocks(block.FCpu, rtg).ContainsKey(block.Name);
		}
	}
}
