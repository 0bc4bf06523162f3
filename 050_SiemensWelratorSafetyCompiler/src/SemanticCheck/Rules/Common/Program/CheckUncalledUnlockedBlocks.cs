/*
 * Warns for each plain source F-extension block of the failsafe program that is user know-how
 * protected and unlocked but that the analyzer reports as not called. Each entry refers to the
 * block's FBlock, uses it for the editor definition and carries its name as the message argument.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    /// <summary>
    ///     Fehlerpruefung von Bausteinen:
    /// 
    /// Geprueft werden F-Anwenderbausteine (Plain) mit Know-How-Schutz, der entsperrt ist.
    /// Wird ein solcher Baustein nicht aufgerufen, wird eine Warnung geliefert.
    /// </summary>
    internal class CheckUncalledUnlockedBlocks : ISemanticRule
    {
        #region ISemanticRule Members

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // A new list is built on each call; an empty result means no protected, unlocked block
            // is left uncalled.
            List<IFeedbackEntry> fEntries = new List<IFeedbackEntry>();


            //  ***** PLAIN-F_FB checken ob der aufgerufen ist ********
            foreach (IFPlainSourceBlock fPlainSourceBlock in
                context.CurrentCpu.FailsafeProgram.GetAllFExtensionBlocks()
                    .OfType<IFPlainSourceBlock>()
                    .Where(
                        t =>
                        t.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked))
            {
                // Whether a block counts as called is decided entirely by the analyzer.
                if (!context.Analyzer.AreYouCalled(fPlainSourceBlock))
                {
                    IFeedbackEntry fEntry =
                        FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                                                                 MessageClass.Warning,
                                                                 FeedbackMessage.FBlockKHProtectedAndUnLockedButNotCalled,
                                                                 fPlainSourceBlock.FBlock,
                                                                 FeedbackEditorDefinitionFactory.
                                                                     CreateCommonEditorDefinition(
                                                                         fPlainSourceBlock.FBlock), 
                                                                 new object[]
                                                                     {
                                                                         fPlainSourceBlock.FBlock.Name
                                                                     });
                    fEntries.Add(fEntry);
                }
            }
            return fEntries;
        }

        #endregion
    }
}
