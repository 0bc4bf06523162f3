/*
 * Supplies the offline side of matching: GetObjects asks the block service for every block of the
 * fixed offline target on each call. Both constructor arguments are required.
 */
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.Matching.Sets
{
	internal class OfflineTargetBlockSet : IMatchingObjectSet<ISoftwareBlock>
	{
		private readonly IBlockService m_BlockService;
		private readonly ISwControllerTarget m_OfflineTarget;

		public OfflineTargetBlockSet(IBlockService blockService, ISwControllerTarget offlineTarget)
		{
			if (blockService == null)
				throw new ArgumentNullException(nameof(blockService));
			if (offlineTarget == null)
				throw new ArgumentNullException(nameof(offlineTarget));
			m_BlockService = blockService;
			m_OfflineTarget = offlineTarget;

		}
		/// <summary>
		/// Nothing is cached, so each call reflects the block service's current state.
		/// </summary>
		public IReadOnlyCollection<ISoftwareBlock> GetObjects()
		{
			return m_BlockService.GetAllBlocks(m_OfflineTarget);			
		}
	}
}
