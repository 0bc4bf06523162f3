using System;
using RequiredServices = Siemens.Welrator.Lang.Online.RequiredServices;
using DomainModel = Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Matching.Rules
{
	/// <summary>
	/// Only offline & online blocks can take the matching pair.
	/// This rule is stronger than 'OnlinePlusMatchingRule', any block that doesn't match classical rule would fail in
	/// this pluse rule too.
	/// </summary>		
	internal class OnlineClassicMatchingRule : IMatchingRule<DomainModel::ISoftwareBlock, DomainModel::ISoftwareBlock>
	{
		private readonly RequiredServices::IBlockInfoProvider m_BlockInfoProvider;
		public OnlineClassicMatchingRule(RequiredServices::IBlockInfoProvider blockInfoProvider)
		{
			if (blockInfoProvider == null)
				throw new ArgumentNullException(nameof(blockInfoProvider));

			m_BlockInfoProvider = blockInfoProvider;
		}
		#region IMatchingRule Members
		/// <summary>
		/// Both blocks must share subtype and block ID, neither may be deleted, and the offline
		/// block must be supported by the block info provider; null blocks throw.
		/// </summary>
		virtual public Boolean Matches(DomainModel::ISoftwareBlock offlineBlock, DomainModel::ISoftwareBlock onlineBlock)
		{
			if (offlineBlock == null)
				throw new ArgumentNullException(nameof(offlineBlock));
			if (onlineBlock == null)
				throw new ArgumentNullException(nameof(onlineBlock));
			return offlineBlock.Subtype == onlineBlock.Subtype &&
				offlineBlock.BlockID == onlineBlock.BlockID &&
				!offlineBlock.IsDeleted && !onlineBlock.IsDeleted &&
				m_BlockInfoProvider.IsSupported(offlineBlock, false);
		}

		#endregion
	}
}
