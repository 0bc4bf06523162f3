using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	/// <summary>
	/// Gives a library block through the first of its block providers that is responsible for the block information,
	/// in the order the factory lists them; null when none is (the block services check for null).
	/// </summary>
	internal class BlocksProvider : IBlocksProvider
	{
		private readonly IEnumerable<IBlockProvider> m_BlockProviders;

		public BlocksProvider(IEnumerable<IBlockProvider> blockProviders)
		{
			m_BlockProviders = blockProviders ?? throw new ArgumentNullException(nameof(blockProviders));
		}

		public IFObject GetBlock(BlockInformationBase blockInformation)
		{
			return m_BlockProviders.FirstOrDefault(t => t.ResponsibleFor(blockInformation))?.GetBlock(blockInformation);
		}
	}
}
