/*
 * Gathers the blocks of one controller target into a new BlockContainer for the parallel make.
 * CollectBlocks reads the target's linked software objects through MakeUtil's meta-type filter,
 * keeps each one that yields an IECPL object, wraps it through the block info factory and adds it
 * to the container with the dependency flag fixed at construction. All collaborators are injected
 * and null-checked once in the constructor, and the compile filter, dependency provider and logger
 * are handed on to each container.
 */
namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
    using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Dependencies;
    using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
    using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
    using Siemens.Welrator.Lang.Make.DOL;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Class for collecting data for make
    /// </summary>
    internal class MakeDataCollector
    {
        private readonly ICoreObject m_ControllerTarget;
        private readonly ICompileFilter m_CompileFilter;
        private readonly IBlockInfoFactory m_BlockInfoFactory;
        private readonly IBlockDependencyProvider m_BlockDependencyProvider;
        /// <summary>
        /// This is passed to every AddBlock call, so one collector either collects dependencies for
        /// all blocks or for none.
        /// </summary>
        private readonly bool m_CollectDependencies;
        private readonly IParallelMakeLogger m_ParallelMakeLogger;

        internal MakeDataCollector(bool collectDependencies, ICoreObject controllerTarget, ICompileFilter compileFilter, IBlockInfoFactory blockInfoFactory, IBlockDependencyProvider blockDependencyProvider, IParallelMakeLogger parallelMakeLogger)
        {
            m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException("controllerTarget");
            m_CompileFilter = compileFilter ?? throw new ArgumentNullException("compileFilter");
            m_BlockInfoFactory = blockInfoFactory ?? throw new ArgumentNullException("blockInfoFactory");
            m_BlockDependencyProvider = blockDependencyProvider ?? throw new ArgumentNullException("blockDependencyProvider");
            m_ParallelMakeLogger = parallelMakeLogger ?? throw new ArgumentNullException(nameof(parallelMakeLogger));
            m_CollectDependencies = collectDependencies;
        }

        /// <summary>
        /// Collects all blocks that have to be compiled
        /// </summary>
        internal IBlockContainer CollectBlocks(IProgress progress)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }
         
            // Each call builds a fresh container, so repeated calls give independent results.
            var result = new BlockContainer(m_CompileFilter, m_BlockDependencyProvider, m_ParallelMakeLogger);

            // The helper is an iterator, so the linked-object query runs only when the loop below
            // enumerates it, inside the DataCollection phase.
            IEnumerable<IIECPLObject> iecplObjects = GetAllIecplObjectsInTarget();

            // The using ends the phase even when creating or adding a block throws.
            using (progress.NextPhase("DataCollection"))
            {
                foreach (IIECPLObject iecplObject in iecplObjects)
                {
                    IBlockInfo blockInfo = m_BlockInfoFactory.CreateBlockInfo(iecplObject);
                    result.AddBlock(blockInfo, m_CollectDependencies);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets all IECPL objects belonging to the controller target
        /// </summary>
        private IEnumerable<IIECPLObject> GetAllIecplObjectsInTarget()
        {
            IObjectTypeInfo[] filter = MakeUtil.GetMetaTypeFilter(m_ControllerTarget.Context.Meta);

            // The SWObjectsBelongingToMe relation yields only objects of the meta types in the
            // filter.
            ICoreObjectCollection collection = m_ControllerTarget.GetLinkedObjects(BaseTargetData.SWObjectsBelongingToMe, filter, Automation.ObjectFrame.GetLinkedObjectsFlags.OnCommit);
            foreach (ICoreObject coreObject in collection)
            {
                IIECPLObject iecplObject = coreObject.GetIECPLObject();
                // Core objects without an IECPL object are skipped without any message.
                if (iecplObject != null)
                {
                    yield return iecplObject;
                }
            }
        }
    }
}
