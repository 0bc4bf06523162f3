/*
 * Warns when a node accesses a temp interface variable that the analyzer has not recorded as
 * initialized. Check filters the node first: the block must have temps, and the node must carry an
 * interface-access ident with a cross-reference location in the Temps section. CheckInitialization
 * then chooses between two warnings. Before the first jump and the first return, M_10133 is raised
 * only for consuming accesses. After either one, M_10369 is raised for any access. Both fields are
 * reset at each Check call and read by the helpers, so the helpers are only valid during that
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  /// <summary>
  /// This class implements a semantic rule according to KATE Semantic Check 008-Vor-stütze vorschriften bei lesend auf Temps (FRS).
  /// </summary>
  internal class CheckInitializationBeforeRead : ISemanticRule
  {
    /// <summary>
    /// Warnings of the current Check call; replaced by a new list on every call.
    /// </summary>
    private List<IFeedbackEntry> m_Result;
    /// <summary>
    /// Set by Check before any helper runs; every helper reads the current node and analyzer from
    /// it.
    /// </summary>
    private ISemanticContext m_Context;

    /// <summary>
    /// Checks for kate semantic no. 008.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    /// A List of IfeedbackEntries.
    /// </returns>
    /// <exception cref="System.ArgumentException">context.CurrentNode must not be null.</exception>
    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      if (context.CurrentNode == null)
      {
        throw new ArgumentException("context.CurrentNode must not be null.");
      }

      m_Context = context;
      m_Result = new List<IFeedbackEntry>();

      // HasXRefLocation is required because CheckInitialization reads XRefLocation.AccessKind, and
      // the cast below depends on the interface-access kind test.
      if (m_Context.CurrentFBlock.BlockInterface.HasTemps && DoesNodeAccessInterfaceVariable(m_Context.CurrentNode) && m_Context.CurrentNode.HasXRefLocation)
      {
        IInterfaceAccessWrapper ident = (IInterfaceAccessWrapper)m_Context.CurrentNode.Ident;
        // Only temps are checked; accesses to other sections return an empty list.
        if (ident.Section == Lang.BlockInterface.DOLExternal.Section.Temps)
        {
          CheckInitialization(ident.DataMember);
        }
      }

      return m_Result;
    }

    private void CheckInitialization(IFDataMember tempOfAccess)
    {
      if (!IsTempVariableInitialized(tempOfAccess))
      {
        // With no jump or return seen yet, only accesses that consume the value warn; otherwise
        // any uninitialized access warns with M_10369, whatever its access kind.
        if (m_Context.Analyzer.IsBeforeFirstJump && m_Context.Analyzer.IsBeforeFirstReturn)
        {
          // Example: a plain write on a gate not in the list gives no warning, while an S access
          // warns only if the same temp also feeds an input or in-out of the first connected node.
          if (m_Context.CurrentNode.XRefLocation.AccessKind == CrossRefAccessKind.Read || m_Context.CurrentNode.XRefLocation.AccessKind == CrossRefAccessKind.ReadWrite || IsGateThatRequiresInitialization() || (m_Context.CurrentNode.XRefLocation.AccessKind == CrossRefAccessKind.S && IsTempVariableUsedAsInputOrInOutOfBlock(tempOfAccess)))
          {
            IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Warning, FeedbackMessage.M_10133, m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode), m_Context.CurrentNode.Ident.VariableName);
            m_Result.Add(feedbackEntry);
          }
        }
        else
        {
          IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Warning, FeedbackMessage.M_10369, m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode), m_Context.CurrentNode.Ident.VariableName);
          m_Result.Add(feedbackEntry);
        }
      }
    }

    /// <summary>
    /// Aggregates are initialized only if every child is, checked recursively; a leaf must be in
    /// InitializedNodes. A struct with one field initialized and one not yields false. An aggregate
    /// with no children yields true, because result starts true.
    /// </summary>
    private bool IsTempVariableInitialized(IFDataMember tempAccess)
    {
      bool result = true;
      if (tempAccess.AreYouA(DataMemberContext.Aggregate))
      {
        foreach (IFDataMember childTempAccess in tempAccess.Children)
        {
          result &= IsTempVariableInitialized(childTempAccess);
        }
      }
      else
      {
        result &= m_Context.Analyzer.InitializedNodes.Contains(tempAccess);
      }

      return result;
    }

    private bool IsGateThatRequiresInitialization()
    {
      // A node of any of these eight gate types warns regardless of its access kind.
      if (m_Context.CurrentNode.GateType == GateType.Cycle ||
          m_Context.CurrentNode.GateType == GateType.Cycle_Ext ||
          m_Context.CurrentNode.GateType == GateType.Integrate ||
          m_Context.CurrentNode.GateType == GateType.Integrate_Ext ||
          m_Context.CurrentNode.GateType == GateType.Differentiate ||
          m_Context.CurrentNode.GateType == GateType.Differentiate_Ext ||
          m_Context.CurrentNode.GateType == GateType.Set ||
          m_Context.CurrentNode.GateType == GateType.Reset)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Examines only the first non-routable node the current node connects to, and returns true if
    /// any of its inputs or in-outs accesses a data member equal to tempOfAccess.
    /// </summary>
    private bool IsTempVariableUsedAsInputOrInOutOfBlock(IFDataMember tempOfAccess)
    {
      // we are interested in the used datamember of the first node the current node is wired towards
      foreach (IFNode node in m_Context.CurrentNode.Connections.AllNonRoutableNodes.FirstOrDefault().Connections.InputsAndInOuts)
      {
        if (DoesNodeAccessInterfaceVariable(node))
        {
          IInterfaceAccessWrapper interfaceAccess = (IInterfaceAccessWrapper)node.Ident;

          if (tempOfAccess.Equals(interfaceAccess.DataMember))
          {
            return true;
          }
        }
      }

      return false;
    }

    private bool DoesNodeAccessInterfaceVariable(IFNode node)
    {
      // HasIdent is tested first, so Ident is never read on a node without one.
      return node.HasIdent && node.Ident.IsAnyKindContaining(IdentKind.InterfaceAccess);
    }
  }
}
