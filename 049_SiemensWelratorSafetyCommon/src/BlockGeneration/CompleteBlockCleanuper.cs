/*
 * Cleans up a block by deleting the whole block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class CompleteBlockCleanuper : IBlockCleanuper
	{
		public void Cleanup(IFBlock blockToCleanup)
		{
			blockToCleanup.Delete();
		}
	}
}
