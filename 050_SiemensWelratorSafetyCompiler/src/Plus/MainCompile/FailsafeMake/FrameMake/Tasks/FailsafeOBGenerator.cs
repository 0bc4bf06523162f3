/*
 * Builds the safety main caller block of a runtime group by running a DSL instruction tree against
 * supply objects bound to one coded tree. The constructor looks the block up once from the plain
 * tree's runtime group and stores the injected services. GenerateFOB then clears that block's
 * interface on a full compile, stores the coded tree, creates a macro inserter for that tree's
 * entry of the runtime group, and lets a FobDslVisitor walk the instruction root. The supplies are
 * rebuilt on each call from the plain tree, the current coded tree and the macro inserter. The
 * block returned is always the instance found in the constructor.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Differences;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.InterfaceSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.DataBlockGeneration;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class FailsafeOBGenerator : IFailsafeOBGenerator
    {
        private readonly ICallValueSupply m_CallValueSupply;
        private readonly ISystemCallWiringFactory m_SystemCallWiringFactory;

        private readonly CompileType m_CompileType;

        private readonly IPlainTree m_PlainTree;
        /// <summary>
        /// Set on each GenerateFOB call and read by AssembleDslSupply and the macro inserter
        /// creation; null until the first call.
        /// </summary>
        private ICodedTree m_CodedTree;
        /// <summary>
        /// Recreated on each GenerateFOB call for the current coded tree; the same instance is
        /// shared by CallBlockSupply and WiringSupply.
        /// </summary>
        private ISystemMacroInserter m_MacroInserter;
        private readonly IFMakeBlFactory m_FMakeBlFactory;
        private readonly IFCodeBlock m_FailsafeOB;
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly DslInstructionRoot m_InstructionRoot;
        private readonly Section m_CorrectionBlockFcSectionForCorrectionVariables;
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly IBlockInterfaceMemberInformations m_BlockInterfaceMemberInformations;
        private readonly IEnumerable<IDslExtension> m_DslModuleExtensions;

        public FailsafeOBGenerator(IPlainTree plainTree, IFMakeBlFactory fMakeBlFactory,
                                   ICallValueSupply driverCallValueSupply,
                                   ISystemCallWiringFactory systemCallWiringFactory,
                                   CompileType compileType, ILibraryKnowHowPlus libraryKnowHowPlus,
                                   DslInstructionRoot instructionRoot, Section correctionBlockFcSectionForCorrectionVariables, IDataMemberResolver dataMemberResolver, IBlockInterfaceMemberInformations blockInterfaceMemberInformations, IEnumerable<IDslExtension> dslModuleExtensions)
        {
            m_PlainTree = plainTree ?? throw new ArgumentNullException(nameof(plainTree));
            m_FMakeBlFactory = fMakeBlFactory ?? throw new ArgumentNullException(nameof(fMakeBlFactory));
            m_CallValueSupply = driverCallValueSupply ?? throw new ArgumentNullException(nameof(driverCallValueSupply));
            m_SystemCallWiringFactory = systemCallWiringFactory ?? throw new ArgumentNullException(nameof(systemCallWiringFactory));
            m_CompileType = compileType;
            m_LibraryKnowHowPlus = libraryKnowHowPlus ?? throw new ArgumentNullException(nameof(libraryKnowHowPlus));
            m_InstructionRoot = instructionRoot ?? throw new ArgumentNullException(nameof(instructionRoot));
            // These three arguments are stored as given, without a null check, and handed on
            // unchanged to the supplies built in AssembleDslSupply.
            m_CorrectionBlockFcSectionForCorrectionVariables = correctionBlockFcSectionForCorrectionVariables;
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
            m_BlockInterfaceMemberInformations = blockInterfaceMemberInformations;
            m_DslModuleExtensions = dslModuleExtensions;

            // The as cast yields null when the safety main caller is not an IFCodeBlock. In that
            // case CleanUpInterface throws NullReferenceException on a full compile, and
            // GenerateFOB otherwise returns null.
            m_FailsafeOB = m_PlainTree.Runtimegroup.MainBlocks.SafetyMainCaller as IFCodeBlock;
        }

        public IFBlock GenerateFOB(ICodedTree codedTree)
        {
            // Only CompileType.Full deletes every variable of the block interface before
            // regeneration; other compile types leave the existing variables in place.
            if (NeedsInterfaceCleanUp)
            {
                CleanUpInterface();
            }

            // Must be stored before the macro inserter is created and before CallInstructionTree
            // runs, because both read m_CodedTree.
            m_CodedTree = codedTree;

            // The inserter is tied to the coded tree and to that tree's entry for this plain
            // tree's runtime group.
            m_MacroInserter =
                    m_FMakeBlFactory.FrameMakeFactory.CreateFrameMakeMacroInserter(m_CodedTree,
                                                                                   m_CodedTree.GetFob(m_PlainTree.Runtimegroup));
            CallInstructionTree();
            return m_FailsafeOB;
        }

        private bool NeedsInterfaceCleanUp
        {
            get { return m_CompileType == CompileType.Full; }
        }

        private void CleanUpInterface()
        {
            m_FailsafeOB.BlockInterface.DeleteAllVariables();
        }

        private void CallInstructionTree()
        {
            // The visitor gets freshly assembled supplies plus the extension list; Accept drives
            // it over the instruction root, and the supplies write into the trees and the block.
            var parser = new FobDslVisitor(AssembleDslSupply(), m_DslModuleExtensions);
            m_InstructionRoot.Accept(parser);
        }

        /// <summary>
        /// Every supply is built on the same plain and coded tree. The call value supply and the
        /// time consuming supply are also passed into ForeachSupply, so foreach handling shares
        /// their state with the rest of the visit.
        /// </summary>
        private IFobDslSupply AssembleDslSupply()
        {
            var driverCallValueSupply = InitCallModulesSupply();
            ICallBlockSupply callBlockSupply = new CallBlockSupply(m_PlainTree, m_CodedTree,
                                                                   m_MacroInserter, m_CorrectionBlockFcSectionForCorrectionVariables);
            IConditionSupply conditionSupply = new ConditionSupply(m_PlainTree, m_CodedTree);
            var timeConsumingSupply = new TimeConsumingSupply(m_PlainTree, m_CodedTree);
            var foreachSupply = new ForeachSupply(m_PlainTree, m_CodedTree, driverCallValueSupply, timeConsumingSupply, m_DslModuleExtensions);
            InterfaceMapper intMapper = new FobInterfaceMapper(m_DataMemberResolver, m_PlainTree, m_CodedTree);

            ICodedIdentificationRelevanceDeterminer relevanceDeterminer = new CodedIdentificationRelevanceDeterminer(m_LibraryKnowHowPlus);
            IWiringSupply wiringSupply = new WiringSupply(m_PlainTree, m_CodedTree,
                                                          m_MacroInserter, relevanceDeterminer, intMapper, m_SystemCallWiringFactory.CompileCommonFactory, m_BlockInterfaceMemberInformations, m_DslModuleExtensions);

            return new FobDslSupply(callBlockSupply, conditionSupply, timeConsumingSupply, foreachSupply, wiringSupply);
        }

        private ICallWiringValuesSupply InitCallModulesSupply()
        {
            // The injected supply is cast to ICallWiringValuesSupply, so an object that does not
            // implement it causes an InvalidCastException. Init rebinds the same instance to the
            // current trees on every generation.
            var result = (ICallWiringValuesSupply) m_CallValueSupply;
            result.Init(m_PlainTree, m_CodedTree);
            return result;
        }
    }
}
