/*
 * Orders PLC blocks for compilation and gathers the blocks a rebuild would touch, by asking a make
 * service that is bound to one controller target. Each public method calls Initialize on the make
 * service before querying it, so the two methods can be called in any order.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.PLCrossRef;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class BlockDependencies : IBlockDependencies
    {
        private readonly IMakeService m_MakeService;
        private readonly ICoreObject m_ControllerTarget;

        public BlockDependencies(IMakeService makeService, ICoreObject controllerTarget)
        {
            m_MakeService = makeService;
            m_ControllerTarget = controllerTarget;
        }

        public IList<ICoreObject> SortBlocks(IList<ICoreObject> blockList)
        {
            // Initialize is passed only the target here, while GetAllDependencies also passes the
            // block list, so each query starts from its own setup.
            m_MakeService.Initialize(m_ControllerTarget);
            return m_MakeService.SortBlocksToCompile(blockList);
        }

        public IList<ICoreObject> GetAllDependencies(IList<ICoreObject> blockList)
        {
            m_MakeService.Initialize(m_ControllerTarget, blockList);
            var dependentBlocks = m_MakeService.GetAllBlocksForRebuild(m_ControllerTarget, false, false);
            var result = new List<ICoreObject>();
            foreach (var item in dependentBlocks)
            {
                // Blocks that carry an IsDerivedFrom link are dropped, so the result holds only
                // rebuild candidates without that link, in the make service's order.
                if (item.CoreObject.GetLinkedObject(CodeBlockData.IsDerivedFrom) != null)
                    continue;
                result.Add(item.CoreObject);
            }

            return result;
        }
    }
}
