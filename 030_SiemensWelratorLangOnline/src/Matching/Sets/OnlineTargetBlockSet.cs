/*
 * Supplies the online side of matching by asking the online block service for the target's blocks
 * on each call. Only the block service is null-checked; the target is stored and passed on as
 * given.
 */
using DomainModel = Siemens.Welrator.Lang.Online.DomainModel;
using OfferedServices = Siemens.Welrator.Lang.Online.OfferedServices;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.Matching.Sets
{
	internal class OnlineTargetBlockSet : IMatchingObjectSet<DomainModel::ISoftwareBlock>
	{
		private readonly OfferedServices::IOnlineBlockService m_BlockService;
		private readonly DomainModel::ISwControllerTarget m_Target;

		public OnlineTargetBlockSet(OfferedServices::IOnlineBlockService blockService, DomainModel::ISwControllerTarget target)
		{
			if (blockService == null)
				throw new ArgumentNullException(nameof(blockService));
			m_BlockService = blockService;
			m_Target = target;

		}
		public IReadOnlyCollection<DomainModel::ISoftwareBlock> GetObjects()
		{			
			return m_BlockService.GetBlockObjects(m_Target);
		}
	}
}
