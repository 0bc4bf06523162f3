using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  /// <summary>
  /// Diese Regel überprüft die fehlersicheren Nicht-Kodierten Zugriffe auf die lokale Daten eines TypIDBs.
  /// Parameter:
  /// 	context: der ISemanticContext.
  /// </summary>
  class CheckAccessToNoneCodedIdbParameter : ISemanticRule
  {
    /// <summary>
    /// ISemanticContext
    /// </summary>
    private ISemanticContext m_Context;
    /// <summary>
    /// Die Feedbacks
    /// </summary>
    private List<IFeedbackEntry> m_Result;

    private readonly IDataMemberResolver m_DataMemberResolver;

    /// <summary>
    /// Diese Regel überprüft den Zugriff auf fehlersichere Nicht-Kodierten Zugriffe auf die lokale Daten eines TypIDBs.
    /// Parameter:
    /// 	dataMemberResolver: der IDataMemberResolver wird benötigt um UnResolvedLibraryParameter zu erzeugen
    /// </summary>
    public CheckAccessToNoneCodedIdbParameter(IDataMemberResolver dataMemberResolver)
    {
      m_DataMemberResolver = dataMemberResolver;
    }
    /// <summary>
    /// Diese Regel überprüft den Zugriff auf fehlersichere Nicht-Kodierten Zugriffe auf die lokale Daten eines TypIDBs.
    /// Parameter:
    /// 	context: der ISemanticContext.
    /// </summary>
    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      if (context.CurrentNode == null)
        throw new ArgumentException("context.CurrentNode must not be null!");
      m_Context = context;

      m_Result = new List<IFeedbackEntry>();

      IFNode myCurrentNode = m_Context.CurrentNode;
      // Call nodes carry an ident too but are not data accesses, so they are skipped.
      if (!myCurrentNode.HasIdent || myCurrentNode.IsCall)
        return m_Result;

      if (myCurrentNode.Ident.IsAnyKindContaining(IdentKind.GlobalAccessIdent, IdentKind.LocalAccessIdent)
        && myCurrentNode.Ident.IsFailSafe)
        CheckAccess();

      return m_Result;
    }

    /// <summary>
    /// Diese Regel überprüft den Zugriff auf fehlersichere Nicht-Kodierten Zugriffe auf die lokale Daten eines TypIDBs.
    /// </summary>
    private void CheckAccess()
    {
      IFDataMember accessedMember = null;
      IContainedMembers accessedContainedMembers;
      if (m_Context.Analyzer.TryGetGlobalAccessInterface(m_Context.CurrentNode, out accessedContainedMembers))
      {
        accessedMember = accessedContainedMembers as IFDataMember;
      }
      // Accesses that do not resolve to a data member, such as a whole block, are not checked.
      if (accessedMember == null) return;
      // The member is mapped back to its unresolved library form before the library parameter
      // check, which works on that form.
      accessedMember = m_DataMemberResolver.UnResolve(accessedMember);
      if (!m_Context.Analyzer.IsAccessToNoneCodedLibraryIdbParameter(accessedMember)) return;
      //prüft ob DP-DP-ID von Kommbaustein verwendet wird und vermeidet fehlersichere Nichtkodierte IDB-Parameter Feedback
      IFInstanceDataBlock typeIdb;
      // The DP-DP-ID of a communication block is exempt even when it is a non-coded fail-safe
      // instance parameter; the out value is not used.
      if (m_Context.Analyzer.IsAccessToDpDpIdOfCommBlock(m_Context.CurrentNode, out typeIdb)) return;

      AddEntry();

    }

    private void AddEntry()
    {
      IFNode myCurrentNode = m_Context.CurrentNode;
      IFeedbackEntry tmp = FeedbackEntryFactory.CreateFeedbackEntry(
        m_Context.Section,
        Automation.CommonServices.MessageClass.Error,
        FeedbackMessage.AccessToNonCodedFailsafeIdbParameter,
        m_Context.CurrentFBlock,
        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(myCurrentNode),
        myCurrentNode.Ident.VariableName);

      m_Result.Add(tmp);
    }
  }
}
