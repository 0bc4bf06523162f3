using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  /// <summary>
  /// Prüft ob Zugriffe auf lokale Variablen von FCs der Zugriffsart (Lesen/Schrieben) auf dieselbe Variable entsprechen.
  /// Die Zugriffart der Variable im FC ist von heide Richtungen vorgegeben. 
  /// </summary>
  class CheckAccessToFcParameter : ISemanticRule
  {
    private List<IFeedbackEntry> m_Result;

    private ISemanticContext m_Context;
    /// <summary>
    /// Prüft ob Zugriffe auf lokale Variablen von FCs der Zugriffsart (Lesen/Schreiben) auf dieselbe Variable entsprechen.
    /// Die Zugriffart der Variable im FC ist von heide Richtungen vorgegeben. 
    /// </summary>    
    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      if (context.CurrentNode == null)
        throw new ArgumentException("context.CurrentNode must not be null!");

      m_Context = context;

      m_Result = new List<IFeedbackEntry>();

      IFNode currentNode = m_Context.CurrentNode;

      // Only local accesses inside a block of type Function are checked; function block locals are
      // left to other rules.
      if (currentNode.HasIdent && currentNode.Ident.IsAnyKindContaining(IdentKind.LocalAccessIdent) &&
        m_Context.CurrentFBlock.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Function)
        CheckAccessToFcParam();
            
      return m_Result;
    }

    /// <summary>
    /// Prüft ob Zugriffe auf lokale Variablen von FCs der Zugriffsart (Lesen/Schreiben) auf dieselbe Variable entsprechen.
    /// Die Zugriffart der Variable im FC ist von heide Richtungen vorgegeben. 
    /// </summary>
    private void CheckAccessToFcParam()
    {
      IFNode curNode = m_Context.CurrentNode;
      // Stays Unknown when the ident is not an interface access, and then neither branch below
      // reports anything.
      Section section = Section.Unknown;

      // Section bestimmen
      IInterfaceAccessWrapper accessWrapper = curNode.Ident as IInterfaceAccessWrapper;
      if (accessWrapper != null)
        section = accessWrapper.Section;

      if (section == Section.Input)
      {
        // An input parameter may only be read; a read-write access counts as a write and is
        // reported.
        if ((curNode.XRefLocation.AccessKind == CrossRefAccessKind.Write) ||
          (curNode.XRefLocation.AccessKind == CrossRefAccessKind.ReadWrite))
        {
          IFeedbackEntry inputWriteAccessEntry = FeedbackEntryFactory.CreateFeedbackEntry(
            m_Context.Section,
            Automation.CommonServices.MessageClass.Error,
            FeedbackMessage.InputWriteAccess,
            m_Context.CurrentFBlock,
            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(curNode),
            curNode.Ident.VariableName);

          this.m_Result.Add(inputWriteAccessEntry);
        }
      }

      // In-out parameters are handled like outputs: any read, including read-write, is reported.
      if (section == Section.Output || section == Section.InOut)
      {
        if ((curNode.XRefLocation.AccessKind == CrossRefAccessKind.Read) ||
          (curNode.XRefLocation.AccessKind == CrossRefAccessKind.ReadWrite))
        {
          IFeedbackEntry outputReadAccessEntry = FeedbackEntryFactory.CreateFeedbackEntry(
            m_Context.Section,
            Automation.CommonServices.MessageClass.Error,
            FeedbackMessage.OutputReadAccess,
            m_Context.CurrentFBlock,
            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(curNode),
            curNode.Ident.VariableName);

          this.m_Result.Add(outputReadAccessEntry);
        }
      }
    }
  }
}
