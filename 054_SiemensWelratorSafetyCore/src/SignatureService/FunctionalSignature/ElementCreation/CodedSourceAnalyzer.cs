/*
 * Builds the functional-element tree that a fail-safe program's signature is computed from, using
 * the coded source tree as input. AnalyzeAndTransformSource initialises the tree creator with the
 * F-CPU's fail-safe program, then walks each runtime group, adding the group, its acknowledgement
 * block, its coded blocks and the F-communications and F-modules recorded for it. After all groups
 * are done, it adds IO modules and IO wirings once for the whole program, notifies extension
 * plugins, resolves the tree and returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class CodedSourceAnalyzer : CodedSourceAnalyzerBase
    {
        public CodedSourceAnalyzer(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFETreeCreator treeCreator,
            ICodedInstructionsListBuilder instructionListBuilder,
            ICodedTree codedTree,
            ICodedPropagationCalculator codedPropagationCalculator,
            IFunctionalSignatureSystemConcept codedFunctionalSignatureSystemConcept,
            ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator,
            IEnumerable<IFunctionalSignatureExtensionPlugin> functionalSignatureExtensionPlugins) :
            base(functionalSignatureBlFactory, treeCreator, instructionListBuilder, codedTree, codedPropagationCalculator, codedFunctionalSignatureSystemConcept, systemCodeStructureTreeCreator, functionalSignatureExtensionPlugins)
        {
        }

        /// <summary>
        /// The order matters: the program is initialised first, per-group content is added inside
        /// the loop, and program-wide parts are added only after every group has contributed.
        /// Resolve runs only after extensions have been notified. An inconsistent tree raises
        /// FunctionalSignatureCalculationException instead of returning a partial result.
        /// </summary>
        public override IFProgramFETree AnalyzeAndTransformSource()
        {
            TreeCreator.InitializeFProgram(m_FCpu.FailsafeProgram);
            foreach (IFRuntimegroup fRuntimegroup in m_CodedTree.RuntimeGroups)
            {
                AddRuntimeGroup(fRuntimegroup);
                HandleSystemAckOp(fRuntimegroup);
                IEnumerable<IInstructionBlock> instructionBlocks = GetAllUsedInstructionBlocksOfRuntimeGroup(fRuntimegroup);
                // Analyze all instruction blocks
                foreach (IInstructionBlock instructionBlock in instructionBlocks)
                {
                    // Blocks flagged IsFob are skipped entirely and never reach AddCodeBlock.
                    if (instructionBlock.IsFob)
                    {
                        continue;
                    }

                    IFSourceBlock codedBlock = instructionBlock.CodedSystemBlock;
                    // An instruction block without a coded system block adds nothing to the tree.
                    if (codedBlock != null)
                    {
                        AddCodeBlock(codedBlock, instructionBlock, fRuntimegroup);
                    }
                }

                // UsedFCommunications holds pairs of runtime group and communication. For example,
                // if it holds (G1, C1) and (G2, C2), processing G1 passes only C1.
                TreeCreator.AddFCommunications(fRuntimegroup,
                    UsedFCommunications.Where(
                        z => { return fRuntimegroup.Equals(z.Item1); })
                        .Select(z => z.Item2));

                IHasFcpu hasFcpu = fRuntimegroup;
                // F-modules for a group are added only when that group's F-CPU safety system
                // version reaches the configured minimum. Otherwise they are left out of this
                // tree.
                if (hasFcpu.FCpu.FProgramSettings.IsSafetySystemVersionAtLeast(Constants.MinimumVersionToIncludeFModuleInitDataOnSignature))
                {
                    TreeCreator.AddFModules(fRuntimegroup,
                        UsedFModules.Where(
                        z => { return fRuntimegroup.Equals(z.Item1); })
                        .Select(z => z.Item2));
                }
            }

            TreeCreator.AddIoModules(UsedIoModules);

            // The wiring tree receives the communications of all runtime groups, with the group
            // part stripped by ConvertTo.
            TreeCreator.AddIoWiringsSignatureTree(m_SystemCodeStructureTreeCreator, UsedIoModules,
                ConvertTo(UsedFCommunications), null);

            // This runs before Resolve, so notificators receive the tree in its unresolved state.
            NotifyExtensionsAboutFeTreeCreated();

            TreeCreator.Resolve();

            IFProgramFETree unresolvedSignature;
            bool success = TreeCreator.GetFProgramFETree(out unresolvedSignature);
            if (!success)
            {
                throw new FunctionalSignatureCalculationException(ProgramTreeIsInconsistent);
            }
            return unresolvedSignature;
        }

        /// <summary>
        /// The success flag from GetFProgramFETree is ignored here. Each notificator of each coded
        /// extension of each plugin receives the same tree and a shared context built over the
        /// coded tree.
        /// </summary>
        private void NotifyExtensionsAboutFeTreeCreated()
        {
            IFProgramFETree unresolvedFProgramFeTree;
            TreeCreator.GetFProgramFETree(out unresolvedFProgramFeTree);
            IFunctionalSignatureExtensionContext extensionContext =
                new FunctionalSignatureExtensionContext(m_FunctionalSignatureBlFactory,
                    new SourceTreeProvider(m_CodedTree));

            m_FunctionalSignatureExtensionPlugins.ForEach(
                p => { p.CodedFunctionalSignatureExtension.ForEach(
                    e => { e.SourceAnalyzerNotificators.ForEach(
                        n => { n.OnFunctionalElementTreeCreated(unresolvedFProgramFeTree, extensionContext); }); }); });
        }

        /// <summary>
        /// The result keeps every key and drops the runtime group from each value. An empty input
        /// gives an empty dictionary.
        /// </summary>
        private SortedKeyDictionary<string, IFCommunication> ConvertTo(
            SortedKeyDictionary<string, System.Tuple<IFRuntimegroup, IFCommunication>> usedFCommunications)
        {
            var resultDictionary = new SortedKeyDictionary<string, IFCommunication>();

            foreach (var key in usedFCommunications.Keys)
            {
                resultDictionary.Add(key, usedFCommunications[key].Item2);
            }

            return resultDictionary;
        }

        private void HandleSystemAckOp(IFRuntimegroup fRuntimegroup)
        {
            IFFunctionBlock fFunctionBlock;
            // The block is added only when every condition holds: an acknowledgement instance
            // exists, it resolves to a function block, and that function block has a block
            // extension.
            if (fRuntimegroup.FrameLogicBlocks.HasSystemAckOpInstance && fRuntimegroup.FrameLogicBlocks.SystemAckOpInstance.TryGetFunctionBlock(out fFunctionBlock) && fFunctionBlock.HasBlockExtension)
            {
                IFPlainLibraryBlock fPlainLibraryBlock = fFunctionBlock.FBlockExtension as IFPlainLibraryBlock;
                // The extension must also be a plain library block that carries a coded block. If
                // so, that coded block's FBlock is registered as a system block of the runtime
                // group.
                if (fPlainLibraryBlock != null && fPlainLibraryBlock.HasCodedBlock)
                {
                    TreeCreator.AddRuntimegroupSystemBlock(fPlainLibraryBlock.CodedBlock.FBlock);
                }
            }
        }
    }
}
