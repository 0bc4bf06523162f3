/*
 * Turns one plain block into the list of coded blocks that a compile run then works on, with
 * subclasses deciding which plains they accept and how a new coded is built. Both HandlesPlain and
 * CreateFrom first store their argument in PlainBlock, so the subclass hooks always see the plain
 * from the most recent public call. CreateFrom runs a fixed sequence: mark the plain as handled,
 * optionally delete its old coded, then reuse or create the coded, build its interface, add the
 * interface-dependent codeds, optimize the whole set and renumber it. The interface must exist
 * before CreateInterfaceDependentCodeds runs, and optimization and renumbering cover every block
 * collected up to that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal abstract class CodedBlockCreatorBase : ICodedBlockCreator
    {
        private readonly IFailsafeObjectFactory m_ObjectFactory;
        private readonly IBlockNumbersUpdater m_BlockNumbersUpdater;

        protected CodedBlockCreatorBase(IInterfaceCreator interfaceCreator, IOptimizationConfigurator optimizationConfigurator, IFailsafeObjectFactory objectFactory, IBlockNumbersUpdater blockNumbersUpdater)
        {
            if (optimizationConfigurator == null)
            {
                throw new ArgumentNullException("optimizationConfigurator");
            }

            InterfaceCreator = interfaceCreator;
            OptimizationConfigurator = optimizationConfigurator;
            // Filled by every CreateFrom call and never cleared, so HandledPlain answers for the
            // lifetime of this creator; a plain passed twice is simply stored twice.
            AlreadyHandledPlains = new List<IFPlainBlock>();
            m_ObjectFactory = objectFactory;
            m_BlockNumbersUpdater = blockNumbersUpdater;
        }

        private IList<IFPlainBlock> AlreadyHandledPlains { get; }
        private IOptimizationConfigurator OptimizationConfigurator { get; }
        private IInterfaceCreator InterfaceCreator { get; }
        protected IFPlainBlock PlainBlock { get; private set; }

        public bool HandlesPlain(IFPlainBlock plainBlock)
        {
            // Sets PlainBlock before the abstract check, so the subclass override reads the block
            // from the property rather than from a parameter.
            Initialize(plainBlock);
            return HandlesPlain();
        }

        protected abstract bool HandlesPlain();

        public virtual bool HandledPlain(IFPlainBlock plainBlock)
        {
            return AlreadyHandledPlains.Contains(plainBlock);
        }

        public IEnumerable<IFCodedBlock> CreateFrom(IFPlainBlock plainBlock)
        {
            var createdCodeds = new List<IFCodedBlock>();
            Initialize(plainBlock);
            // Recorded before any work is done, so HandledPlain already reports true if a later
            // step throws.
            AddPlainBlockAsHandled();
            // Runs before UpdateCodedBlock, so a coded removed here is not the one that gets
            // reused, as long as HasCodedBlock no longer reports it after the delete.
            DeleteCodedIfNeeded();
            UpdateCodedBlock(createdCodeds);
            // Builds the interface on the plain's coded block itself rather than on the list
            // entry.
            InterfaceCreator.CreateInterface(PlainBlock.CodedBlock);
            createdCodeds.AddRange(CreateInterfaceDependentCodeds());
            MakeOptimizations(createdCodeds);
            UpdateBlockNumbers(createdCodeds);
            return createdCodeds;
        }

        private void UpdateBlockNumbers(List<IFCodedBlock> createdCodeds)
        {
            foreach (var codedBlock in createdCodeds)
            {
                m_BlockNumbersUpdater.UpdateBlockNumber(codedBlock.FBlock);
            }
        }

        protected virtual void DeleteCodedIfNeeded()
        {
            // Deletion happens only when a coded already exists and the subclass opts in through
            // NeedsCodeCleanUp, which is false unless it is overridden.
            if (PlainBlock.HasCodedBlock && NeedsCodeCleanUp)
            {
                DeleteAssociatedCodeds();
            }
        }

        protected void DeleteAssociatedCodeds()
        {
            m_ObjectFactory.Delete(GetCodedsToDelete());
        }

        private IEnumerable<IFObject> GetCodedsToDelete()
        {
            // Only the single coded of the current plain is ever handed to the factory for
            // deletion.
            yield return PlainBlock.CodedBlock;
        }

        private void UpdateCodedBlock(List<IFCodedBlock> createdCodeds)
        {
            // Either the existing coded is reused or the subclass creates one, so the list holds
            // exactly one entry before the interface-dependent codeds are appended.
            if (PlainBlock.HasCodedBlock)
            {
                createdCodeds.Add(PlainBlock.CodedBlock);
            }
            else
            {
                createdCodeds.Add(CreateCoded());
            }
        }

        private void AddPlainBlockAsHandled()
        {
            AlreadyHandledPlains.Add(PlainBlock);
        }

        protected abstract IFCodedBlock CreateCoded();

        protected virtual IEnumerable<IFCodedBlock> CreateInterfaceDependentCodeds()
        {
            return Enumerable.Empty<IFCodedBlock>();
        }

        protected virtual bool NeedsCodeCleanUp
        {
            get { return false; }
        }

        private void Initialize(IFPlainBlock plainBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException("plainBlock");
            }

            PlainBlock = plainBlock;
        }

        private void MakeOptimizations(IEnumerable<IFCodedBlock> createdCodeds)
        {
            // Passes the underlying FBlocks, not the coded extensions, to the optimizer in a
            // single call.
            OptimizationConfigurator.Optimize(createdCodeds.Select(t => t.FBlock));
        }

        /// <summary>
        /// True only for a plain instance data block that already has a coded whose binding no
        /// longer fits. Example: the plain IDB is bound to FB A, while the coded IDB's function
        /// block is the coded of plain FB B, so A does not equal B and the method returns true. It
        /// is also true when either side has no function block at all.
        /// </summary>
        protected bool IdbNeedsCleanup(IFPlainBlock plainBlock)
        {
            var plainBlockAsIdb = plainBlock.FBlock as IFInstanceDataBlock;
            if (!plainBlock.HasCodedBlock || plainBlockAsIdb == null)
            {
                return false;
            }

            // Reads the coded from the PlainBlock property, not from the parameter.
            var codedBlockAsIdb = PlainBlock.CodedBlock.GetFBlock<IFInstanceDataBlock>();
            return !codedBlockAsIdb.HasFunctionBlock || !plainBlockAsIdb.HasFunctionBlock || !plainBlockAsIdb.FunctionBlock.Equals(codedBlockAsIdb.FunctionBlock.GetFBlockExtension<IFCodedBlock>().PlainBlock.FBlock);
        }
    }
}
