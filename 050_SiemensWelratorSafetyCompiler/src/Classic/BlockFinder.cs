/*
 * Looks up program blocks under a CPU or a folder and returns them as failsafe block wrappers.
 * Each public overload unwraps its CPU or folder to the underlying core object and asks the block
 * service for matches. The service can search by name, by block class and number, or by block
 * class alone. Each hit is then passed through the object factory.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
	internal class BlockFinder : IBlockFinder
	{
		private IBlockService BlockService { get; }

		private IFailsafeObjectFactory ObjectFactory { get; }

		internal BlockFinder(IBlockService blockService, IFailsafeObjectFactory objectFactory)
		{
			BlockService = blockService;
			ObjectFactory = objectFactory;
		}

		public IOfflineBlockBase FindBlockByName(ICpuBase cpu, BlockClass blockType, string name)
		{
			return FindBlockByName(cpu.ExtractEncapsulatedCoreObject(), blockType, name);
		}

		public IEnumerable<IOfflineBlockBase> FindBlockByAdress(ICpuBase cpu, BlockClass blockType, int blockNumber)
		{
			return FindBlockByAdress(cpu.ExtractEncapsulatedCoreObject(), blockType, blockNumber);
		}

		/// <summary>
		/// Takes no block number and returns every block of the given class in the CPU, across all
		/// programming languages.
		/// </summary>
		public IEnumerable<IOfflineBlockBase> FindBlockByAdress(ICpuBase cpu, BlockClass blockType)
		{
			foreach (ICoreObject current in BlockService.GetBlocksByTypeAndLanguage(cpu.ExtractEncapsulatedCoreObject(), blockType, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.all))
			{
				yield return ObjectFactory.Create<IOfflineBlockBase>(current);
			}
		}

		public IOfflineBlockBase FindBlockByName(IFolder folder, BlockClass blockType, string name)
		{
			return FindBlockByName(folder.ExtractEncapsulatedCoreObject(), blockType, name);
		}

		public IEnumerable<IOfflineBlockBase> FindBlockByAdress(IFolder folder, BlockClass blockType, int blockNumber)
		{
			return FindBlockByAdress(folder.ExtractEncapsulatedCoreObject(), blockType, blockNumber);
		}

		/// <summary>
		/// Returns null instead of throwing when the block service finds nothing, so callers must
		/// check the result.
		/// </summary>
		private IOfflineBlockBase FindBlockByName(ICoreObject parent, BlockClass blockType, string name)
		{
			ICoreObject iCoreObject = BlockService.FindBlockByName(parent, blockType, name);
			if (iCoreObject != null)
			{
				return ObjectFactory.Create<IOfflineBlockBase>(iCoreObject);
			}
			return null;
		}

		/// <summary>
		/// This is an iterator, so the block service is queried only when the caller enumerates the
		/// result, and again on each enumeration. Each core object is wrapped as it is yielded.
		/// </summary>
		private IEnumerable<IOfflineBlockBase> FindBlockByAdress(ICoreObject parent, BlockClass blockType, int blockNumber)
		{
			foreach (ICoreObject current in BlockService.FindBlockByAddress(parent, blockType, blockNumber))
			{
				yield return ObjectFactory.Create<IOfflineBlockBase>(current);
			}
		}
	}
}
