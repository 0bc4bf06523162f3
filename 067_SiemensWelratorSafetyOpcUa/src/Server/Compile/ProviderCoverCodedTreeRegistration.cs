using System;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    /// <summary>
    /// Internal service class to register the cover schema on a <see cref="ICodedTree"/>.
    /// </summary>
    internal class ProviderCoverCodedTreeRegistration : ICoverCodedTreeRegistration<IFOpcUaProviderInstance>
    {
        private readonly Siemens.Welrator.Safety.Interface.Compiler.ICompilerFlagService m_CompilerFlagService;

        /// <summary>
        /// Constructs a ProviderCoverCodedTreeRegistration
        /// </summary>
        /// <param name="compilerFlagService">The current used <see cref="Siemens.Welrator.Safety.Interface.Compiler.ICompilerFlagService" />.</param>
        public ProviderCoverCodedTreeRegistration(Siemens.Welrator.Safety.Interface.Compiler.ICompilerFlagService compilerFlagService)
        {
            m_CompilerFlagService = compilerFlagService ?? throw new ArgumentNullException("compilerFlagService");
        }

        /// <summary>
        /// Registers all cover schemata, which are present in a given FCpu,on the given coded tree.
        /// </summary>
        /// <param name="codedTree">The coded tree to register the cover schemata on.</param>
        public void RegisterAllCoverSchemataOnCodedTree(ICodedTree codedTree)
        {
            if (codedTree == null)
                throw new ArgumentNullException("codedTree");

            // Providers without a schema are skipped. Schemas are registered per provider, so a
            // schema shared by several providers is requested more than once.
            var providers = codedTree.FCpu.FOpcUaProviders()
                .Where(p => p.HasSchema);
               
            foreach (var provider in providers)
            {
                this.RegisterCoverSchema(codedTree, provider.Schema);
            }
        }

        /// <summary>
        /// Registers all cover Instances, which are present in a given plaintree,on the given coded tree.
        /// </summary>
        /// <param name="codedTree">The coded tree to register the cover Instances on.</param>
        /// <param name="plainTrees">The current plain trees.</param>
        public void RegisterAllCoverInstancesOnCodedTree(ICodedTree codedTree, System.Collections.Generic.IEnumerable<IPlainTree> plainTrees)
        {
            if (codedTree == null)
                throw new ArgumentNullException("codedTree");
            if (plainTrees == null)
                throw new ArgumentNullException("plainTrees");

            // Each tree must carry a server supplement; a null one throws when its providers are
            // enumerated.
            var plainSupplements = plainTrees.Select(p => p.GetServerSupplement());

            foreach (var plainSupplement in plainSupplements)
            {
                foreach (var provider in plainSupplement.UsedFOpcUaProviders.Where(p => p.HasInstance).Select(t => t.Instance))
                {
                    // Instances are registered under the runtime group of the supplement that uses
                    // them.
                    this.RegisterInstanceDataBlock(codedTree, plainSupplement.Object.Runtimegroup, provider.GetFBlock<IFInstanceDataBlock>());
                }
            }
        }

        /// <summary>
        /// Registers the given cover instance and schema on the given coded tree.
        /// </summary>
        /// <param name="coverInstance">The cover instance.</param>
        /// <param name="codedTree">The current coded tree.</param>
        /// <param name="runtimegroup">The current runtimegroup</param>
        public void RegisterCoverInstanceAndSchemaOnCodedTreeFor(IFOpcUaProviderInstance coverInstance, ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            if (coverInstance == null)
                throw new ArgumentNullException("coverInstance");
            if (codedTree == null)
                throw new ArgumentNullException("codedTree");
            if (runtimegroup == null)
                throw new ArgumentNullException("runtimegroup");

            // The schema is taken from the function block of the instance, so both the schema and
            // the instance are registered together for this single cover instance.
            RegisterCoverSchema(codedTree, ((IFInstanceDataBlock)coverInstance.FBlock).FunctionBlock.GetFBlockExtension<IFOpcUaProviderSchema>());
            RegisterInstanceDataBlock(codedTree, runtimegroup, (IFInstanceDataBlock)coverInstance.FBlock);
        }

        private void RegisterCoverSchema(ICodedTree codedTree, IFOpcUaProviderSchema providerSchema)
        {
            foreach (var codeBlock in providerSchema.AllCodeBlocks)
            {
                // Instruction blocks are requested for every code block of the schema, but
                // generation is requested only for safety blocks whose extension is a provider or
                // diagnostic provider schema.
                RegisterOnCodedTree(codedTree, codeBlock, IsFBlockOfAnyOpcUaProviderSchemaType(codeBlock));
            }
        }

        private bool IsFBlockOfAnyOpcUaProviderSchemaType(IOfflineBlockBase codeBlock)
        {
            // Standard blocks never need generation, even if they carry a matching extension.
            return !(codeBlock is IStandardBlock) &&
                ((codeBlock as IFBlock)?.FBlockExtension is IFOpcUaProviderSchema ||
                 (codeBlock as IFBlock)?.FBlockExtension is IFOpcUaDiagnosticProviderSchema);
        }

        private void RegisterOnCodedTree(ICodedTree codedTree, IOfflineBlockBase block, bool generationNeeded = true)
        {
            codedTree.RequestIntructionBlockFor(block, generationNeeded);

            // The flag is set only once per block, because several schemas can share code blocks.
            if (!m_CompilerFlagService.IsRegistered(block))
                m_CompilerFlagService.RegisterSetUsedInFProgram(block);
        }

        private void RegisterInstanceDataBlock(ICodedTree codedTree, IFRuntimegroup runtimegroup, IFInstanceDataBlock instanceDataBlock)
        {
            // Unlike code blocks, the instance block is flagged without an IsRegistered check.
            codedTree.GetOrCreateCallable(runtimegroup, instanceDataBlock);

            m_CompilerFlagService.RegisterSetUsedInFProgram(instanceDataBlock);
        }
    }
}
