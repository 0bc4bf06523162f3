/*
 * Reports an error for each multi-instance static member of a function block that has no instance
 * block, or whose instance block is not an IFFunctionBlock. Check validates the context and stores
 * it with a fresh result list in fields. Only FB blocks reach the interface scan, which appends
 * entries naming each offending member.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckNoStdMultiInstance: ISemanticRule
    {
        private ISemanticContext m_Context;
        private List<IFeedbackEntry> m_Result;

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // The block is read unconditionally below, so a missing one is rejected here instead
            // of failing later with a null reference.
            if (context.CurrentFBlock == null)
            {
                throw new System.ArgumentException("context.CurrentFBlock must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;
            // Other block classes are skipped and get an empty list back.
            if (m_Context.CurrentFBlock.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FB)
            {
                CheckInterfaceForStandardMultiInstance(m_Context.CurrentFBlock.BlockInterface);
            }

            return m_Result;
        }

        private void CheckInterfaceForStandardMultiInstance(IBlockInterface blockInterface)
        {
            if (blockInterface.HasStatics)
            {
                foreach (IFDataMember member in blockInterface.Statics.Children.Where(t => t.AreYouA(DataMemberContext.MultiInstance)))
                {
                    // Either condition alone is enough: a member with no instance block gets one
                    // entry, and so does a member whose block is another kind.
                    if (!member.HasMultiInstanceBlock || !(member.MultiInstanceBlock is IFFunctionBlock))
                    {
                        var entry = FeedbackEntryFactory.CreateFeedbackEntry(
                            m_Context.Section, 
                            Automation.CommonServices.MessageClass.Error, 
                            FeedbackMessage.StdMultipleInstanceDefinedInFB,
                            m_Context.CurrentFBlock,
                            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentFBlock),
                            member.Name
                         );
                        m_Result.Add(entry);
                    }
                }
            }
        }
    }
}
