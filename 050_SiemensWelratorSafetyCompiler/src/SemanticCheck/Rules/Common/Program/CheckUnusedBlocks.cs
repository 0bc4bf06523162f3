/*
 * Reports an error for each block of the failsafe program that is a user-defined main block, is
 * not a runtime group's main safety block or main safety instance DB, and that the analyzer does
 * not find in use as a plain user block. Instance data blocks that serve as a runtime group's
 * system acknowledge instance are exempt as well. The context is stored in a field at the start of
 * Check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    /// <summary>
    /// Fehlerpruefung von Bausteinen:
    /// 
    /// Geprueft werden Anwenderbausteine (Hauptbausteine), die nicht zum Haupt-Sicherheitsbaustein gehoeren.
    ///
    /// OBERRULE LIEFERT:
    /// Fehler, falls der Baustein nicht verwendet wird
    /// </summary>
    internal class CheckUnusedBlocks
        : ISemanticRule
    {
        /// <summary>
        /// Set at the start of each Check. The helper methods do not read it; they take the program
        /// as a parameter.
        /// </summary>
        private ISemanticContext m_Context;

        #region ISemanticRule Members

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentCpu == null)
            {
                throw new ArgumentException("context.CurrentCpu must not be null!");
            }

            m_Context = context;

            List<IFeedbackEntry> fEntries = new List<IFeedbackEntry>();

            var allBlocks = context.CurrentCpu.FailsafeProgram.GetAllFBlocks();
            // Collected into a list once before the loop, so the membership test below does not
            // rebuild it for every block.
            var mainSafeties = GetMainSafeties(
                m_Context.CurrentCpu.FailsafeProgram).ToList();
            foreach (IFBlock fBlock in allBlocks)
            {
                // Main safety blocks are excluded first. Blocks without an extension are skipped,
                // because the extension is read next.
                if (false ==  mainSafeties.Contains(fBlock) &&
                    fBlock.HasBlockExtension)
                {
                    IFBlockExtension blockExtension = fBlock.FBlockExtension;
                    if (blockExtension.Origin == BlockOrigin.UserDefinedStep7)
                    {
                        if (blockExtension.Role == BlockMainRole.Main) //Subblock is visited with use of main block
                        {
                            // The cast requires a user-defined main block's extension to implement
                            // IFPlainBlock; any other type would throw InvalidCastException.
                            if (!m_Context.Analyzer.IsUsedPlainUserBlock((IFPlainBlock)blockExtension))
                            {
                                // An unused block is still not reported when it is the system
                                // acknowledge instance of a runtime group.
                                if (!IsSystemAckOpIdb(fBlock, m_Context.CurrentCpu.FailsafeProgram))
                                {
                                    IFeedbackEntry fEntry =
                                        FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error,
                                                                                 FeedbackMessage.BlockIsNotCalled,
                                                                                 fBlock,
                                                                                 FeedbackEditorDefinitionFactory.
                                                                                     CreateCommonEditorDefinition(fBlock),
                                                                                 new object[] {fBlock.Name});
                                    fEntries.Add(fEntry);
                                }
                            }
                        }
                    }
                }
            }

            return fEntries;
        }
#endregion

        /// <summary>
        /// A block that is not an instance data block returns false without scanning any group.
        /// Otherwise the result is true if any runtime group has a system acknowledge instance
        /// equal to the block.
        /// </summary>
        bool IsSystemAckOpIdb(IFBlock fBlock, IFProgram fProgram)
        {
            return fBlock is IFInstanceDataBlock &&
                   fProgram.Runtimegroups.Any( fRuntimegroup => fRuntimegroup.FrameLogicBlocks.HasSystemAckOpInstance && fRuntimegroup.FrameLogicBlocks.SystemAckOpInstance.Equals(fBlock) );
        }

        /// <summary>
        /// For each runtime group, adds its main safety block if one exists and its instance DB if
        /// TryGetMainSafetyIDBBlock succeeds. A group lacking either adds nothing for that part,
        /// and the set keeps a block shared by several groups only once.
        /// </summary>
        IEnumerable<IFBlock> GetMainSafeties(IFProgram fProgram)
        {
            // Can't use frame logic extension, since the program may
            // not be completely initialized yet, leading to wrong behaviour or
            // exceptions.
            HashSet<IFBlock> mainSafeties = new HashSet<IFBlock>();
            foreach (IFRuntimegroup fRuntimegroup in fProgram.Runtimegroups)
            {
                if (fRuntimegroup.MainBlocks.HasMainSafetyBlock)
                {
                    mainSafeties.Add(fRuntimegroup.MainBlocks.MainSafetyBlock);
                }
                IFInstanceDataBlock mainFrameInstanceDataBlock;
                if (fRuntimegroup.MainBlocks.TryGetMainSafetyIDBBlock(
                        out mainFrameInstanceDataBlock))
                {
                    mainSafeties.Add(mainFrameInstanceDataBlock);
                }
            }
            return mainSafeties;
        }
    }
}
