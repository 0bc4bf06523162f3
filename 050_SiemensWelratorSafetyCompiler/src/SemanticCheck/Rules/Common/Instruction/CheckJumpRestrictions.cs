using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  /// <summary>
  /// This class implements a semantic rule according to KATE Semantic Check 014-Einschränkung von Sprüngen (FRS).
  /// </summary>
  internal class CheckJumpRestrictions : ISemanticRule
  {
    private List<IFeedbackEntry> m_Result;
    private ISemanticContext m_Context;

    /// <summary>
    /// Checks for kate semantics no. 014.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    /// A List of IFeedbackEntries.
    /// </returns>
    /// <exception cref="ArgumentException">context.CurrentNode must not be null!</exception>
    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      if (context.CurrentNode == null)
      {
        throw new ArgumentException("context.CurrentNode must not be null!");
      }

      m_Result = new List<IFeedbackEntry>();
      m_Context = context;

      if (m_Context.CurrentNode.GateType == GateType.Jump || m_Context.CurrentNode.GateType == GateType.Jump_Ext)
      {
        if (m_Context.CurrentNode.HasIdent && IsBackwardJumpLabel(m_Context.CurrentNode.Ident.VariableName))
        {
          // Runs only when the analyzer already lists a label with this jump's target name,
          // meaning the jump goes backward to a label seen earlier.
          CheckForInnerJumpsInBackwardJump(m_Context.CurrentNode.Ident.VariableName);
        }
      }

      return m_Result;
    }

    private bool IsBackwardJumpLabel(string targetLabel)
    {
      foreach (SemanticJumpInfo jumpInfo in m_Context.Analyzer.GetJumpInfos())
      {
        if (jumpInfo.IsLabel && jumpInfo.TargetLabel == targetLabel)
        {
          return true;
        }
      }

      return false;
    }

    private void CheckForInnerJumpsInBackwardJump(string targetLabel)
    {
      // The label entry for the current backward jump must be the last jump info. Any other state
      // is treated as an analyzer inconsistency and throws.
      SemanticJumpInfo targetLabelInfo = m_Context.Analyzer.GetJumpInfos().Last();
      if (targetLabelInfo.TargetLabel != targetLabel)
      {
        throw new InvalidOperationException("current label expected");
      }

      // Starts at Count - 2 to skip that label entry itself, then walks earlier entries newest
      // first. Label entries are skipped; only jumps are compared.
      for (int i = m_Context.Analyzer.GetJumpInfos().Count - 2; i >= 0; i--)
      {
        SemanticJumpInfo jumpInfo = m_Context.Analyzer.GetJumpInfos()[i];
        if (jumpInfo.IsLabel)
        {
          continue;
        }

        int jumpDisplayNetworkNumber = jumpInfo.NetworkDisplayNumberOfJumpNode;
        int targetLabelDisplayNetworkNumber = jumpInfo.NetworkDisplayNumberOfTargetLabel;

        // This branch handles an earlier jump that goes forward, i.e. its target lies in a later
        // network than the jump.
        if (jumpDisplayNetworkNumber < targetLabelDisplayNetworkNumber)
        {
          if (jumpDisplayNetworkNumber < targetLabelInfo.NetworkDisplayNumberOfTargetLabel)
          {
            // int.MaxValue marks a target label that has not been reached yet, so it cannot be
            // compared by position.
            if (targetLabelDisplayNetworkNumber >= targetLabelInfo.NetworkDisplayNumberOfTargetLabel && targetLabelDisplayNetworkNumber != int.MaxValue)
            {
              // couple of variations:
              // x = inner one, y = complete one 
              // #1: --> <--
              // x[  y[  ]y   ]x
              CreateJumpRestrictionViolationError(FeedbackMessage.M_10368, jumpInfo, targetLabelInfo);
            }
          }
          else if (targetLabelDisplayNetworkNumber == int.MaxValue)
          {
            // variation #2
            // x = inner one, y = complete one 
            // x[  y[ ]x    ]y
            CreateJumpRestrictionViolationError(FeedbackMessage.M_10367, jumpInfo, targetLabelInfo);
          }
        }
        else
        {
          // OK if targetlabel is not met at this point: jumping back in the same level
          // x = inner one, y = complete one 
          // x[ ]x  y[  ]y
          // (OK!)

          if (jumpDisplayNetworkNumber >= targetLabelInfo.NetworkDisplayNumberOfTargetLabel)
          {
            // The two backward ranges cross each other. Both jumps are reported, each once with
            // the other as the counterpart.
            if (targetLabelDisplayNetworkNumber < targetLabelInfo.NetworkDisplayNumberOfTargetLabel)
            {
              CreateJumpRestrictionViolationError(FeedbackMessage.M_10365, jumpInfo, targetLabelInfo);
              CreateJumpRestrictionViolationError(FeedbackMessage.M_10364, targetLabelInfo, jumpInfo);
            }
            else
            {
              // The inner backward jump's target is at or after the outer label, which overlaps
              // the outer range.
              CreateJumpRestrictionViolationError(FeedbackMessage.M_10366, jumpInfo, targetLabelInfo);
            }
          }

          // variation #3
          // a = first one, z = last one
          // <--         <--    <--(alle Ziellabel vor den Sprüngen im Netzwerk)
          // a[ z[    ]a      ]z   <-- OK
          //
          // a[ z[   ]a        ]z   <-- Error
          //    <--            <--  <-- (z target behind a in a different network)
          //
          // a[ z[   ]a    ]z        <-- Error
          // <--           <--       <-- (z target before a in different networks)
        }
      }
    }

    private void CreateJumpRestrictionViolationError(FeedbackMessage errorMessage, SemanticJumpInfo jumpInfo1, SemanticJumpInfo jumpInfo2)
    {
      IFeedbackEntry feedbackEntry;
      // M_10367 is anchored to the network of the inner jump rather than the current node. Its
      // arguments also differ: the inner jump's network, then the outer jump and its label.
      if (FeedbackMessage.M_10367 == errorMessage)
      {
        feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
          FeedbackEntryFactory.CreateNetworkSection(
            jumpInfo1.NetworkDisplayNumberOfJumpNode,
            m_Context.CurrentFBlock,
            FeedbackEntryFactory.CreateBlockSection(FeedbackType.Full, m_Context.CurrentFBlock, m_Context.FRuntimegroup)),
          MessageClass.Warning,
          errorMessage,
          m_Context.CurrentFBlock,
          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentFBlock, jumpInfo1.NetworkDisplayNumberOfJumpNode),
          jumpInfo1.NetworkDisplayNumberOfJumpNode,
          jumpInfo2.NetworkDisplayNumberOfJumpNode,
          jumpInfo2.NetworkDisplayNumberOfTargetLabel);
      }
      else
      {
        feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
          m_Context.Section,
          MessageClass.Warning, errorMessage,
          m_Context.CurrentFBlock,
          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode),
          jumpInfo1.NetworkDisplayNumberOfJumpNode,
          jumpInfo1.NetworkDisplayNumberOfTargetLabel,
          jumpInfo2.NetworkDisplayNumberOfJumpNode,
          jumpInfo2.NetworkDisplayNumberOfTargetLabel);
      }

      m_Result.Add(feedbackEntry);
    }
  }
}
