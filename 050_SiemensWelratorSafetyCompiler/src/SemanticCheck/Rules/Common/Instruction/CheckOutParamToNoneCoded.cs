using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  /// <summary>
  /// This class implements a semantic rule according to KATE Semantic Check 015-Aufruf von F-FBs und F-FCs mit Bausteinpar. auf nicht F-kod. Var (FRS).
  /// </summary>
  internal class CheckOutParamToNoneCoded : ISemanticRule
  {
    private ISemanticContext m_Context;
    private List<IFeedbackEntry> m_Result;

    /// <summary>
    /// Checks for kate semantics no. 015.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    /// A List of IFeedbackEntries.
    /// </returns>
    /// <exception cref="System.ArgumentException">context.CurrentNode must not be null!</exception>
    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      if (context.CurrentNode == null)
      {
        throw new ArgumentException("context.CurrentNode must not be null!");
      }

      m_Context = context;
      m_Result = new List<IFeedbackEntry>();
      var node = m_Context.CurrentNode;

      // Call nodes themselves are skipped; this rule looks at the operands wired to calls.
      if (!node.HasIdent || node.IsCall)
      {
        return m_Result;
      }

      var wiringInfos = context.Analyzer.GetWirings(node);
      if (wiringInfos.Count > 0)
      {
        foreach (var wiringInfo in wiringInfos)
        {
          SemanticCallInfo callInfo;
          // Wirings with no call node, or whose call has no recorded call info, are ignored.
          if (wiringInfo.CallNode != null && context.Analyzer.CallInfos.TryGetValue(wiringInfo.CallNode, out callInfo))
          {
            foreach (var parameter in callInfo.StandardParameters)
            {
              // A fail-safe operand wired to a standard (non-F) parameter warns once for every
              // parameter name that matches.
              if (wiringInfo.Name == parameter && node.Ident.IsFailSafe)
              {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Warning, FeedbackMessage.M_10343, m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(wiringInfo.CallNode), parameter);
                m_Result.Add(entry);
              }
            }
          }
        }
      }

      return m_Result;
    }
  }
}
