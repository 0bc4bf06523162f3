/*
 * Reports instance data blocks that are in use while the failsafe function block they belong to is
 * never called. The rule does nothing when the CPU has the V10 compatibility setting. Otherwise it
 * takes each plain source block whose block is a function block and that the analyzer says is
 * uncalled. For each such block it adds one error per instance data block that the analyzer counts
 * as a used plain user block.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    internal class CheckForUsedIdbsWhosFfbIsUncalled : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            List<IFeedbackEntry> resultList = new List<IFeedbackEntry>();

            if (context.CurrentCpu.CustomerSpecificSettingsStorage.HasCustomerSpecificSetting(CustomerSpecificSettings.V10_COMPATIBILITY))
            {
                return resultList;
            }

            foreach (IFPlainSourceBlock failsafeSourceBlock in context.CurrentCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFPlainSourceBlock>())
            {
                // Source blocks of any other kind cannot own instance data blocks and are skipped.
                if (!(failsafeSourceBlock.FBlock is IFFunctionBlock failsafeFunctionBlock))
                {
                    continue;
                }

                if (context.Analyzer.AreYouCalled(failsafeSourceBlock))
                {
                    continue;
                }

                // Because && short-circuits, the cast to IFPlainBlock only runs when the instance
                // data block has an extension. It still throws if that extension is not an
                // IFPlainBlock.
                foreach (IFInstanceDataBlock instanceDataBlock in failsafeFunctionBlock.InstanceDataBlocks.Where(idb => idb.HasBlockExtension && context.Analyzer.IsUsedPlainUserBlock((IFPlainBlock)idb.FBlockExtension)).ToList())
                {
                    // The error is attached to the uncalled function block and names both the
                    // instance data block and the function block.
                    IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error, FeedbackMessage.ERROR_IN_USED_INSTANCE_DATA_BLOCK_UNCALLED_FUNCTION_BLOCK, failsafeSourceBlock.FBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(failsafeSourceBlock.FBlock), instanceDataBlock.Name, failsafeSourceBlock.FBlock.Name);
                    resultList.Add(entry);
                }
            }
            return resultList;
        }
    }
}
