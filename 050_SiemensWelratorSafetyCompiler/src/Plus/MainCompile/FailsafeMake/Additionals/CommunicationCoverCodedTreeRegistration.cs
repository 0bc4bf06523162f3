/*
 * Registers the schemata and instances of the CPU's F-communications on a coded tree. Schema
 * registration requests an instruction block for the schema's own block with generation, and one
 * for each multi-instance child block without generation. Instance registration first marks every
 * code block of every communication schema as used in the F-program. It then gives each
 * communication that a plain tree uses a callable bound to that tree's runtime group, and marks
 * its instance data block as used. The single-instance entry point does both steps for one cover
 * instance, finding the schema as an extension of the instance's function block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals
{
    internal class CommunicationCoverCodedTreeRegistration : ICoverCodedTreeRegistration<ICommunicationCoverInstance>
    {
        /// <summary>
        /// The flag service is stored without a null check, so a null service only fails once a
        /// used-flag is set during instance registration.
        /// </summary>
        public CommunicationCoverCodedTreeRegistration(ICompilerFlagService compilerFlagService)
        {
            m_CompilerFlagService = compilerFlagService;
        }

        public void RegisterAllCoverSchemataOnCodedTree(ICodedTree codedTree)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            // Schemata come from the coded tree's CPU rather than from the plain trees, so each
            // communication of the CPU gets its schema requested even if no plain tree uses it.
            foreach (var communication in codedTree.FCpu.FCommunications)
            {
                RegisterCoverSchema(codedTree, communication.Schema);
            }
        }

        public void RegisterAllCoverInstancesOnCodedTree(ICodedTree codedTree, IEnumerable<IPlainTree> plainTrees)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (plainTrees == null)
            {
                throw new ArgumentNullException("plainTrees");
            }

            foreach (var communication in codedTree.FCpu.FCommunications)
            {
                // Code blocks are flagged per schema, independent of the plain trees, before any
                // callable is created.
                communication.Schema.AllCodeBlocks.ForEach(
                    t =>
                    {
                        m_CompilerFlagService.RegisterSetUsedInFProgram(t);
                    });
            }

            // A communication used by several plain trees is passed to GetOrCreateCallable once
            // per tree, each time with that tree's runtime group.
            foreach (var plainTree in plainTrees)
            {
                foreach (var communication in plainTree.UsedFCommunications)
                {
                    // The explicit cast throws InvalidCastException when the instance's FBlock is
                    // not an instance data block.
                    RegisterInstanceDataBlock(codedTree, plainTree.Runtimegroup, (IFInstanceDataBlock)communication.Instance.FBlock);
                }
            }
        }

        public void RegisterCoverInstanceAndSchemaOnCodedTreeFor(
            ICommunicationCoverInstance communicationCoverInstance,
            ICodedTree codedTree,
            IFRuntimegroup runtimegroup)
        {
            if (communicationCoverInstance == null)
            {
                throw new ArgumentNullException("communicationCoverInstance");
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (runtimegroup == null)
            {
                throw new ArgumentNullException("runtimegroup");
            }

            // The schema is registered before the instance; it is read as an FBlock extension of
            // the function block behind the instance data block, and the cast throws if FBlock is
            // not one.
            RegisterCoverSchema(
                codedTree,
                ((IFInstanceDataBlock)communicationCoverInstance.FBlock)
                    .FunctionBlock.GetFBlockExtension<ICommunicationCoverSchema>());

            RegisterInstanceDataBlock(
                codedTree,
                runtimegroup,
                (IFInstanceDataBlock)communicationCoverInstance.FBlock);
        }

        private void RegisterCoverSchema(ICodedTree codedTree, ICommunicationCoverSchema communicationCoverSchema)
        {
            RegisterOnCodedTree(codedTree, communicationCoverSchema.FBlock);
            // Only interface children reporting HasMultiInstanceBlock are visited, and each of
            // their blocks is requested with generationNeeded false.
            foreach (var multiInstances in communicationCoverSchema.FBlock.CompileInterface.Children.Where(t => t.HasMultiInstanceBlock))
            {
                RegisterOnCodedTree(codedTree, (IFBlock)multiInstances.MultiInstanceBlock, false);
            }
        }

        private void RegisterOnCodedTree(ICodedTree codedTree, IFBlock block, bool generationNeeded = true)
        {
            codedTree.RequestIntructionBlockFor(block, generationNeeded);
        }

        /// <summary>
        /// Creates or fetches the callable for this runtime group and data block pair, then flags
        /// the data block as used in the F-program.
        /// </summary>
        private void RegisterInstanceDataBlock(
            ICodedTree codedTree,
            IFRuntimegroup runtimegroup,
            IFInstanceDataBlock instanceDataBlock)
        {
            codedTree.GetOrCreateCallable(runtimegroup, instanceDataBlock);
            m_CompilerFlagService.RegisterSetUsedInFProgram(instanceDataBlock);
        }

        private readonly ICompilerFlagService m_CompilerFlagService;
    }
}
