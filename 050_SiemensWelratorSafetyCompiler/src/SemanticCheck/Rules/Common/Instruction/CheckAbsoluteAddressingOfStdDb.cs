using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  /// <summary>
  /// Diese Regel überprüft die absolute Adressierung von DBs.
  /// Parameter:
  /// 	context: der ISemanticContext.
  /// </summary>
  class CheckAbsoluteAddressingOfStdDb : ISemanticRule
  {
    private List<IFeedbackEntry> m_Result;
    private ISemanticContext m_Context;

    /// <summary>
    /// Diese Regel überprüft die absolute Adressierung von DBs.
    /// Parameter:
    /// 	context: der ISemanticContext.
    /// </summary>
    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      // The rule is evaluated per node, so a missing current node is a caller error rather than an
      // empty result.
      if (context.CurrentNode == null)
        throw new ArgumentException("context.CurrentNode must not be null!");

      m_Context = context;
      m_Result = new List<IFeedbackEntry>();

      CheckAbsoluteAdressing();

      return m_Result;
    }

    /// <summary>
    /// Meldet einen Fehler, wenn global ohne Member (absolut) auf einen DB zugegriffen wird.
    /// </summary>
    private void CheckAbsoluteAdressing()
    {
      IFNode currentNode = m_Context.CurrentNode;

      if (currentNode.HasIdent)
      {
        IIdentWrapper absoluteIdent = currentNode.Ident;

        // Absolute Adressierung -> direkt global auf DBs zugreifen
        if (absoluteIdent.IsAnyKindContaining(IdentKind.GlobalAccessIdent) && !absoluteIdent.HasMember)
        {
          IFeedbackEntry tmp = FeedbackEntryFactory.CreateFeedbackEntry(
            m_Context.Section,
            Automation.CommonServices.MessageClass.Error,
            FeedbackMessage.AbsoluteAddressingOfStandardDb,
            m_Context.CurrentFBlock,
            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(currentNode),
            currentNode.Ident.VariableName);

          m_Result.Add(tmp);
        }
      }
    }
  }
}
