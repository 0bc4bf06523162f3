/*
 * Registers cover schemata and cover instances on a coded tree, using the F-communications of the
 * tree's CPU and the communications used by each plain tree. A schema's block is requested with
 * instruction generation, and the multi-instance blocks found among its compile-interface children
 * are requested without it. Instance registration flags every schema code block as used in the
 * F-program. It then creates a runtime-group-bound callable for each used communication instance
 * and flags its data block. For a single cover instance, the schema comes from the instance
 * function block's ICoverSchema extension and is registered before the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals
{
    internal class CoverCodedTreeRegistration : ICoverCodedTreeRegistration<ICoverInstance>
    {
        /// <summary>
        /// No null check is made here; a null flag service surfaces only when instance registration
        /// sets a used-flag.
        /// </summary>
        public CoverCodedTreeRegistration(ICompilerFlagService compilerFlagService)
        {
            m_CompilerFlagService = compilerFlagService;
        }

        public void RegisterAllCoverSchemataOnCodedTree(ICodedTree codedTree)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            // Every F-communication of the CPU is covered here, whether or not a plain tree uses
            // it.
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

            // Flagging code blocks happens for all CPU communications first, then callables are
            // created per plain tree.
            foreach (var communication in codedTree.FCpu.FCommunications)
            {
                communication.Schema.AllCodeBlocks.ForEach(
                    t =>
                    {
                        m_CompilerFlagService.RegisterSetUsedInFProgram(t);
                    });
            }

            foreach (var plainTree in plainTrees)
            {
                // Each plain tree contributes its own runtime group, so one communication used in
                // two trees is requested with two groups.
                foreach (var communication in plainTree.UsedFCommunications)
                {
                    // Throws InvalidCastException if the communication instance's FBlock is not an
                    // IFInstanceDataBlock.
                    RegisterInstanceDataBlock(codedTree, plainTree.Runtimegroup, (IFInstanceDataBlock)communication.Instance.FBlock);
                }
            }
        }

        public void RegisterCoverInstanceAndSchemaOnCodedTreeFor(
            ICoverInstance communicationCoverInstance,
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

            // The cast to IFInstanceDataBlock is done twice on the same FBlock: once to reach the
            // function block's schema extension, once for the callable.
            RegisterCoverSchema(
                codedTree,
                ((IFInstanceDataBlock)communicationCoverInstance.FBlock)
                    .FunctionBlock.GetFBlockExtension<ICoverSchema>());

            RegisterInstanceDataBlock(
                codedTree,
                runtimegroup,
                (IFInstanceDataBlock)communicationCoverInstance.FBlock);
        }

        private void RegisterCoverSchema(ICodedTree codedTree, ICoverSchema communicationCoverSchema)
        {
            // The schema's main block is requested with the default generationNeeded of true.
            RegisterOnCodedTree(codedTree, communicationCoverSchema.FBlock);
            // Multi-instance children are requested with false, so their blocks are registered on
            // the tree without asking for generation.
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
        /// Pairs callable creation with the used-in-F-program flag, so each registered instance
        /// data block is also flagged.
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
