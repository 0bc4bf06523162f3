using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.F_ACK_OP
{
  internal class CheckAckOp : ISemanticRule
  {
    /// <summary>
    /// Interface member names of F_ACK_OP, compared case-sensitively with wiring and member names.
    /// </summary>
    const string AckIn = "IN";
    const string AckId = "ACK_ID";
    /// <summary>
    /// Inclusive bounds for ACK_ID: 9 and 30000 pass, 8 and 30001 fail.
    /// </summary>
    const long MinValAckId = 9;
    const int MaxValAckId = 30000;

    #region Fields

    private List<IFeedbackEntry> m_Result;
    private ISemanticContext m_Context;

    #endregion

    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      if (context.CurrentNode == null)
        throw new ArgumentException("context.CurrentNode must not be null!");

      m_Result = new List<IFeedbackEntry>();
      m_Context = context;

      CheckAckOpRestrictions();

      return m_Result;
    }

    /// <summary>
    /// Prüft ob der überbegebene <paramref name="node"/> ein Aufruf des Bausteins F_ACK_OP ist
    /// </summary>
    /// <param name="node">Der Node der überprüft werden soll</param>
    private bool IsAckOpCall(IFNode node)
    {
      // The block name comparison is exact and case-sensitive; a library call of any other block
      // is ignored.
      if (node.IsCall && node.IsLibraryCall)
      {
        if (node is IFLibraryCallNode callNode && callNode.CalledLibBlock.BlockName == "F_ACK_OP")
          return true;
      }
      return false;
    }

    /// <summary>
    /// Prüft ob beim Aufruf <paramref name="node"/> des Bausteins F_ACK_OP der Durchgangsparameter IN verschaltet ist
    /// </summary>
    /// <param name="node">Der Node der überprüft werden soll</param>
    private void CheckIfAckIdIsConnected(IFNode node)
    {
      // A call without in-out connections is not checked at all.
      if (node.Connections.InOuts.Any())
      {

        int index = -1;
        bool bAckInFound = false;
        foreach (IFDataMember interfaceMember in node.Connections.BlockInterface.InOuts.Children)
        {
          // The position of IN among the interface in-outs is used as the index into the call's
          // in-out connections, so both lists must keep the same order and length. If IN is not
          // found, no error is reported.
          index++;
          if (interfaceMember.Name == AckIn)
          {
            bAckInFound = true;
            break;
          }
        }

        // An IN connection without an ident counts as not connected.
        if (bAckInFound && !(node.Connections.InOuts.ElementAt(index).HasIdent))
        {
          IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
            m_Context.Section,
            Automation.CommonServices.MessageClass.Error,
            FeedbackMessage.CallOfF_ACK_OP_AckIdIsNotConnected,
            m_Context.CurrentFBlock,
            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node));

          m_Result.Add(feedbackEntry);
        }
      }
    }

    /// <summary>
    /// Prüft bei einem Aufruf des Bausteins F_ACK_OP anhand der Parameter ACK_ID und IN ob sich der Rückgabewert IN in das aktuelle Netzwerk
    /// zurückschreibt und ob der Parameterwert (siehe ACK_ID) im Intervall von 9 und 30000 liegt <see cref="CheckAckOpRestrictions"/>
    /// </summary>
    private void CheckAckOpRestrictions()
    {
      if (m_Context.CurrentNode.IsCall && IsAckOpCall(m_Context.CurrentNode))
      {
        CheckIfAckIdIsConnected(m_Context.CurrentNode);
      }

      // Independent of the call check above, the current node is also checked as an operand wired
      // to an F_ACK_OP call.
      IList<WiringInfo> wirings = m_Context.Analyzer.GetWirings(m_Context.CurrentNode);

      if (wirings.Count > 0)
      {
        foreach (WiringInfo wiring in wirings)
        {
          // A wiring without a call node, or whose call node has no ident, is skipped.
          if ((wiring.CallNode != null) && wiring.CallNode.HasIdent && IsAckOpCall(wiring.CallNode))
          {
            CheckWiring(m_Context.CurrentNode, wiring);
          }
        }
      }
    }

    private void CheckWiring(IFNode node, WiringInfo wiring)
    {
      // Wirings with an unknown section are ignored, so neither ACK_ID nor IN is checked for them.
      if (wiring.Section == Section.Unknown)
        return;

      if (wiring.Name == AckId)
        CheckAckId(node, wiring);

      if (wiring.Name == AckIn)
        CheckAckInWiredToStandardParam(node, wiring);
    }

    /// <summary>
    /// Überprüft ob die überegebene identWrapper auf eine Marker Variable zugreift
    /// </summary>
    /// <param name="identWrapper">IIdentWrapper</param>
    private bool IsMarkerAccess(IIdentWrapper identWrapper)
    {
      if (identWrapper.IsAnyKindContaining(IdentKind.MarkerIdent))
      {
        ISimpleAccessWrapper markerIdentWrapper = identWrapper as ISimpleAccessWrapper;
        // Only the Marker operand range counts; other ranges with a marker ident kind do not.
        if (markerIdentWrapper != null && markerIdentWrapper.Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Marker)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Überprüft ob die überegebene identWrapper auf eine StandardDB Variable zugreift
    /// </summary>
    /// <param name="identWrapper">IIdentWrapper</param>
    private bool IsStandardDbAccess(IIdentWrapper identWrapper)
    {
      if (identWrapper.IsAnyKindContaining(IdentKind.GlobalAccessIdent))
      {
        IGlobalAccessWrapper globalIdentWrapper = identWrapper as IGlobalAccessWrapper;
        // Any global access that is not fail-safe counts as a standard DB access.
        if (globalIdentWrapper != null && !identWrapper.IsFailSafe)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Prüft ob der Wert IN beim Aufruf des Bausteins F_ACK_OP wieder in eine Marker Varaible oder ein Standard-Datenbaustein 
    /// zurückgeschreiben wird
    /// </summary>
    private void CheckAckInWiredToStandardParam(IFNode node, WiringInfo wiring)
    {
      if (!node.HasIdent)
        return;

      // IN must be wired to a marker or a standard DB variable; anything else, including fail-safe
      // data, is reported. A node without an ident is not checked.
      if (!IsMarkerAccess(node.Ident) && !IsStandardDbAccess(node.Ident))
      {
        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
          m_Context.Section,
          Automation.CommonServices.MessageClass.Error,
          FeedbackMessage.CallOfF_ACK_OP_InputIsNotWired,
          m_Context.CurrentFBlock,
          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
          wiring.Name);

        m_Result.Add(feedbackEntry);
      }
    }

    /// <summary>
    /// Überprüft die verschiedenen Regelung die sich auf den Parameter ACK_ID im Aufruf des Bausteins F_ACK_OP beziehen 
    /// </summary>
    /// <param name="node">IFNode</param>
    /// <param name="wiring">WiringInfo die auf dem Node verdrahtet ist</param>
    private void CheckAckId(IFNode node, WiringInfo wiring)
    {
      // Without an ident, or with a constant, the value goes to the range check; any other operand
      // is reported instead.
      if (!node.HasIdent || node.Ident.IsAnyKindContaining(IdentKind.ConstantIdent))
        CheckAckIdRange(node, wiring);
      else
      {
        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
          m_Context.Section,
          Automation.CommonServices.MessageClass.Error,
          FeedbackMessage.ParameterAckIdOfF_ACK_OP_IsConstantOrMustBeOutput,
          m_Context.CurrentFBlock,
          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
          wiring.Name);
        m_Result.Add(feedbackEntry);
      }

      // A node without an ident skips the access kind check.
      if (!node.HasIdent)
        return;

      // Any access kind other than plain Read is reported, including read-write.
      if (node.XRefLocation.AccessKind != CrossRefAccessKind.Read)
      {
        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
          m_Context.Section,
          Automation.CommonServices.MessageClass.Error,
          FeedbackMessage.CallOfF_ACK_OP_ParameterMustBeWritten,
          m_Context.CurrentFBlock,
          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
          wiring.Name);

        m_Result.Add(feedbackEntry);
      }
    }

    /// <summary>
    /// Überprüft für den Parameter ACK_ID im Bausteinaufruf F_ACK_OP ob der Wert im Intervall von 9 und 30000 liegt
    /// </summary>
    /// <param name="node">IFNode</param>
    /// <param name="wiring">WiringInfo</param>
    private void CheckAckIdRange(IFNode node, WiringInfo wiring)
    {
      // Without an ident the default of 9 passes the range check, so no range error is raised.
      long value = MinValAckId;
      if (node.HasIdent)
        value = ((IConstantWrapper)node.Ident).ConstantValue.DintVal;
      if (value < MinValAckId || value > MaxValAckId)
      {
        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
          m_Context.Section,
          Automation.CommonServices.MessageClass.Error,
          FeedbackMessage.ParameterAckIdOfF_ACK_OP_NotInRange,
          m_Context.CurrentFBlock,
          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
          wiring.Name, MinValAckId, MaxValAckId);
        m_Result.Add(feedbackEntry);
      }
    }
  }
}
