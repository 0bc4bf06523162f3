/*
 * Registers the OPC UA consumer response and request schemata and instance data blocks on a coded
 * tree. For each one it requests instruction blocks or callables, and it marks the blocks as used
 * in the F-program through the compiler flag service. Schema registration walks every code block
 * of a cover schema. Generation is requested only for blocks whose extension is itself a cover
 * schema. Instance registration takes the runtime group from each plain tree's client supplement.
 * The single-instance path registers the schema before its instance data block. Each public method
 * throws ArgumentNullException on a null argument before doing any work.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    internal class ConsumerCoverCodedTreeRegistration
        : ICoverCodedTreeRegistration<ICoverInstance>
    {
        /// <summary>
        /// Records which blocks are used in the F-program; it is required and never null after
        /// construction.
        /// </summary>
        private readonly ICompilerFlagService m_CompilerFlagService;

        public ConsumerCoverCodedTreeRegistration(
            ICompilerFlagService compilerFlagService)
        {
            m_CompilerFlagService = compilerFlagService
                ?? throw new System.ArgumentNullException(
                    nameof(compilerFlagService));
        }

        #region Implementation of ICoverCodedTreeRegistration

        public void RegisterAllCoverSchemataOnCodedTree(
            ICodedTree codedTree)
        {
            if (codedTree == null)
            {
                throw new System.ArgumentNullException(nameof(codedTree));
            }

            // The consumer sequence is filtered twice, once for response schemata and then for
            // request schemata, so all response schemata are registered first.
            var consumers = codedTree.FCpu.FOpcUaConsumers();
            var schemaConsumers = consumers.Where(c => c.HasResponseSchema);
            foreach (var consumer in schemaConsumers)
            {
                RegisterCoverSchema(codedTree, consumer.ResponseSchema);
            }

            var schemaRConsumers = consumers.Where(c => c.HasRequestSchema);
            foreach (var consumer in schemaRConsumers)
            {
                RegisterCoverSchema(codedTree, consumer.RequestSchema);
            }
        }
        public void RegisterAllCoverInstancesOnCodedTree(
            ICodedTree codedTree,
            IEnumerable<IPlainTree> plainTrees)
        {
            if (codedTree == null)
            {
                throw new System.ArgumentNullException(nameof(codedTree));
            }
            if (plainTrees == null)
            {
                throw new System.ArgumentNullException(nameof(plainTrees));
            }

            // Each plain tree supplies its own runtime group and the consumers it uses, so one
            // instance block is registered against the runtime group of the tree it came from.
            var suppliements = plainTrees.Select(p => p.GetClientSupplement());

            foreach (var suppliement in suppliements)
            {
                var rtg = suppliement.Object.Runtimegroup;
                var consumers = suppliement.UsedFOpcUaConsumers;
                // OfType silently skips blocks that are not instance data blocks, so those
                // consumers register nothing here.
                var instancesResponse = consumers
                    .Where(c => c.HasResponseInstance)
                    .Select(c => c.ResponseInstance.Block)
                    .OfType<IFInstanceDataBlock>();
                foreach (var iDb in instancesResponse)
                {
                    RegisterInstanceDataBlock(codedTree, rtg, iDb);
                }

                var instancesRequest = consumers
                    .Where(c => c.HasRequestInstance)
                    .Select(c => c.RequestInstance.Block)
                    .OfType<IFInstanceDataBlock>();
                foreach (var iDb in instancesRequest)
	            {
                    RegisterInstanceDataBlock(codedTree, rtg, iDb);
                }
            }
        }
        
        public void RegisterCoverInstanceAndSchemaOnCodedTreeFor(
            ICoverInstance coverInstance,
            ICodedTree codedTree,
            IFRuntimegroup runtimegroup)
        {
            if (coverInstance == null)
            {
                throw new System.ArgumentNullException(nameof(coverInstance));
            }
            if (codedTree == null)
            {
                throw new System.ArgumentNullException(nameof(codedTree));
            }
            if (runtimegroup == null)
            {
                throw new System.ArgumentNullException(nameof(runtimegroup));
            }

            // Does nothing unless the cover instance's block is an instance data block whose
            // function block is a cover schema.
            if (coverInstance.FBlock is IFInstanceDataBlock iDb
                && iDb.FunctionBlock is ICoverSchema schema)
            {
                RegisterCoverSchema(codedTree, schema);
                RegisterInstanceDataBlock(codedTree, runtimegroup, iDb);
            }
        }
        

        /// <summary>
        /// For a block without an extension, or with a non-schema extension, the instruction block
        /// is requested with generationNeeded false.
        /// </summary>
        private void RegisterCoverSchema(ICodedTree codedTree, ICoverSchema coverSchema)
        {
            foreach (var block in coverSchema.AllCodeBlocks)
            {
                var hasCover = block.HasBlockExtension
                    && block.BlockExtension is ICoverSchema;
                RegisterOnCodedTree(codedTree, block, hasCover);
            }
        }
        

        /// <summary>
        /// The flag is set only when the block is not yet registered, so a block reached through
        /// several schemata is flagged once.
        /// </summary>
        private void RegisterOnCodedTree(ICodedTree codedTree, IOfflineBlockBase block, bool generationNeeded = true)
        {
            codedTree.RequestIntructionBlockFor(block, generationNeeded);
            if (!m_CompilerFlagService.IsRegistered(block))
            {
                m_CompilerFlagService.RegisterSetUsedInFProgram(block);
            }
        }

        /// <summary>
        /// Creates or fetches the callable for this runtime group and instance, then marks the
        /// instance as used without first checking IsRegistered.
        /// </summary>
        private void RegisterInstanceDataBlock(
            ICodedTree codedTree,
            IFRuntimegroup runtimegroup,
            IFInstanceDataBlock instanceDataBlock)
        {
            codedTree.GetOrCreateCallable(runtimegroup, instanceDataBlock);
            m_CompilerFlagService.RegisterSetUsedInFProgram(instanceDataBlock);
        }

        #endregion
    }
}
