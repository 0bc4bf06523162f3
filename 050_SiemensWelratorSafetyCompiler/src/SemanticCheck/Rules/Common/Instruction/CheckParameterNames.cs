using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  internal class CheckParameterNames : ISemanticRule
  {
    private List<IFeedbackEntry> m_Result;
    private ISemanticContext m_Context;

    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      if (context.CurrentNode == null)
      {
        throw new ArgumentException("context.CurrentNode must not be null!");
      }

      m_Context = context;
      m_Result = new List<IFeedbackEntry>();

      CheckParameterName();

      return m_Result;
    }

    private void CheckParameterName()
    {
      IFNode currentNode = m_Context.CurrentNode;
      if (currentNode.HasIdent)
      {
        // Limit on identifier length in characters. The allowances below are applied only once the
        // name already exceeds this limit.
        int max = 126;

        if (currentNode.Ident.VariableName.Length > max)
        {
          // Allow length of parameter name to be increased if name begins with a quotation mark.
          // This should be possible if a constant value for a string parameter is passed that includes
          // starting an ending quotation marks.
          if (currentNode.Ident.VariableName.StartsWith("\"", StringComparison.Ordinal))
          {
            // Two extra characters for surrounding quotation marks, e.g. a quoted constant of 128
            // characters passes.
            max += 2;
          }

          // Allow additional characters for a leading '#' prefix of local variables.
          if (currentNode.Ident.VariableName.StartsWith("#\"", StringComparison.Ordinal))
          {
            // "#\"" also allows the closing quote, so such names may be 126 + 3 = 129 characters
            // long. The earlier quote check does not match because the name starts with '#'.
            max += 3;
          }
          else if (currentNode.Ident.VariableName.StartsWith("#", StringComparison.Ordinal))
          {
            // A plain '#' prefix adds one, e.g. "#" plus 126 characters (127 in total) passes.
            max++;
          }

          if (currentNode.Ident.VariableName.Length > max)
          {
            IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Warning, FeedbackMessage.M_10121, m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(currentNode), currentNode.Ident.VariableName);
            m_Result.Add(entry);
          }
        }
      }
    }
  }
}
