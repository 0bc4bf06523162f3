/*
 * Rejects STL/Awl compile units in blocks whose origin is SW by adding one error per such unit,
 * with the unit's position and the block name. Blocks of any other origin produce an empty result.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block;

internal class CheckStlNotAllowed : ISemanticRule
{
    private ISemanticContext m_Context;

    private List<IFeedbackEntry> m_Result;

    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
        if (context.CurrentFBlock == null)
        {
            throw new ArgumentException("context.CurrentFBlock must not be null!");
        }

        m_Result = new List<IFeedbackEntry>();
        m_Context = context;
        if (m_Context.CurrentFBlock.FBlockExtension.Origin == BlockOrigin.SW)
        {
            // The position is incremented before the language test, so it is the 1-based index
            // among all units and not only the rejected ones. For example, an STL unit following
            // one LAD unit is reported as 2.
            int unitPosition = 0;
            // The cast throws InvalidCastException if the block does not implement
            // IOfflineBlockBase.
            foreach (IFCompileUnit compileUnit in ((IOfflineBlockBase)m_Context.CurrentFBlock).GetCompileUnits())
            {
                unitPosition++;
                if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.STL || compileUnit.ProgrammingLanguage == ProgrammingLanguage.Awl)
                {
                    // The entry uses the context's section and an editor definition that points at
                    // the offending unit through its RefId.
                    IFeedbackEntry item = FeedbackEntryFactory.CreateFeedbackEntry(
                        context.Section,
                        MessageClass.Error,
                        FeedbackMessage.F_CODE_BLOCK_PROGRAMMING_LANGUAGE_NOT_ALLOWED, m_Context.CurrentFBlock,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentFBlock, compileUnit.RefId),
                        unitPosition, m_Context.CurrentFBlock.Name);
                    m_Result.Add(item);
                }
            }
        }

        return m_Result;
    }
}
