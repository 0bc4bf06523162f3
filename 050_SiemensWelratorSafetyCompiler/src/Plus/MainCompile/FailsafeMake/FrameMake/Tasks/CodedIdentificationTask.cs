/*
 * Collects the inputs for the coded identification calculation of a coded tree.
 * Calculate(ICodedTree) stores the tree, then goes through each used F-module. For each module it
 * feeds the cover driver instances and then each used channel into the tree's collection of
 * calculation inputs. The private overloads look up the matching evtalinble in the stored tree and
 * add it as an input. The CodedTree property is shared state, so the helpers work only after the
 * public Calculate has set it.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class CodedIdentificationTask : ProgramTaskBase, ICodedIdentificationTask
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        public CodedIdentificationTask(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees, ILibraryKnowHowPlus libraryKnowHowPlus) : base(fProgram, blockService, fMakeTrees)
        {
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        public override string Name => "Coded identification calculation task.";

        /// <summary>
        /// Inputs are added in traversal order: modules follow AllUsedFModules, and within a module
        /// the cover instances come before the channels.
        /// </summary>
        public void Calculate(ICodedTree codedTree)
        {
            CodedTree = codedTree;
            ICodedIdentificationCalculationInputs inputAdder = CodedTree.CodedIdentification.CodedIdentificationCalculationInputs;
            foreach (UsedFModule usedFModule in CodedTree.AllUsedFModules)
            {
                foreach (IDriverCoverInstance coverInstance in usedFModule.FModule.GetDriverConceptModule<ICoverModule>().Instances)
                {
                    Calculate(coverInstance, inputAdder);
                }
                foreach (UsedFChannel usedFChannel in usedFModule.UsedChannels)
                {
                    Calculate(usedFChannel, inputAdder);
                }
            }
        }

        /// <summary>
        /// Set again by each call to the public Calculate, so it holds the tree passed in most
        /// recently.
        /// </summary>
        private ICodedTree CodedTree { get; set; }

        /// <summary>
        /// All inputs use the evtalinble of the channel's multi-instance. Each used sub-channel
        /// adds a coded value with the flag false, and each used qualifier adds a coded qualifier
        /// with the flag true. Both numbers are cast from uint to byte before lookup.
        /// </summary>
        private void Calculate(UsedFChannel usedFChannel, ICodedIdentificationCalculationInputs codedIdentificationCalculationInputs)
        {
            ICoverChannelInstance channel = usedFChannel.Channel.Instance;
            IBlockEvtalinble evtalinble = CodedTree.GetEvtalinbleFor<IBlockEvtalinble>(channel.MultiInstance);
            foreach (uint subChannel in usedFChannel.UsedSubChannels)
            {
                codedIdentificationCalculationInputs.AddAndBuildCalculationInput(evtalinble, channel.GetCodedValueForSubChannel((byte) subChannel, m_LibraryKnowHowPlus), false);
            }
            foreach (uint qualifier in usedFChannel.UsedQualifiers)
            {
                codedIdentificationCalculationInputs.AddAndBuildCalculationInput(evtalinble, channel.GetCodedQualifierForSubChannel((byte)qualifier, m_LibraryKnowHowPlus), true);
            }
        }

        /// <summary>
        /// Each cover instance adds one input per evtalinble returned by the helper, using the
        /// overload without coded value or flag.
        /// </summary>
        private void Calculate(IDriverCoverInstance coverInstance, ICodedIdentificationCalculationInputs codedIdentificationCalculationInputs)
        {
            foreach (IBlockEvtalinble blockEvtalinble in GetEvtalinblesForCodedIdentification(coverInstance)) {
                codedIdentificationCalculationInputs.AddAndBuildCalculationInput(blockEvtalinble);
            }
        }

        /// <summary>
        /// Yields the cover block's own evtalinble first, then one per schema multi-instance in the
        /// order the calls need. Members whose names start with Q_CONVERT_ are skipped. The lookups
        /// happen lazily, as the caller enumerates.
        /// </summary>
        private IEnumerable<IBlockEvtalinble> GetEvtalinblesForCodedIdentification(IDriverCoverInstance coverInstance)
        {
            yield return CodedTree.GetEvtalinbleFor<IBlockEvtalinble>(coverInstance.Block);
            
            foreach (ICompileInterfaceMember compileInterfaceMember in coverInstance.Schema.AllMultiInstancesInOrderOfCallsNeeded)
            {
                if (!compileInterfaceMember.Name.StartsWith("Q_CONVERT_"))
                {
                    yield return CodedTree.GetEvtalinbleFor<IBlockEvtalinble>(compileInterfaceMember);
                }
            }
        }
    }
}
