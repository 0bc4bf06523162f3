/*
 * Tells which classification a newly created block carries by asking the header decorator to strip
 * and decode the identity it placed in the block's header name.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class BlockCreationClassificationHandler : IFBlockCreationClassificationHandler
	{
		private readonly IBlockClassificationHeaderDecorator m_BlockClassificationDecorator;

		public BlockCreationClassificationHandler(IBlockClassificationHeaderDecorator blockClassificationDecorator)
		{
			m_BlockClassificationDecorator = (blockClassificationDecorator ?? throw new ArgumentNullException("blockClassificationDecorator"));
		}

		public FBlockIdentity ClassifyBlock(ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			// The try's result is ignored: identity stays null when no marker is found, and a
			// found marker is removed, so classifying the same block again yields null.
			m_BlockClassificationDecorator.TryUndecorateInitialValues(block, out FBlockIdentity identity);
			return identity;
		}

		public void SetAdditionalInformation(ICoreObject block)
		{
		}
	}
}
