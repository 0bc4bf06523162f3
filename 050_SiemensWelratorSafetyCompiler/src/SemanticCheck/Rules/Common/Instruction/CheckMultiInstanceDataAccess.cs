/*
 * Reports fail-safe accesses to multi-instance data, raising at most one warning per node. Check
 * first resolves the ident, using CalledInstanceInfo for call nodes, and returns an empty list
 * when there is none or it is not fail-safe. The tests then run in a fixed order. First comes a
 * global access into an FB or FX instance, which gives M_10114. Next is an interface access below
 * an FB or of multi-instance kind; it gives M_10164 for a nested FB access object, otherwise
 * M_10163 for the MULTIINSTANCE section. Last, a multi-instance call with a nested FB access
 * object gives M_10164. Every warning is followed by an immediate return, so the first matching
 * test decides the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  /// <summary>
  /// This class implements a semantic rule according to KATE Semantic Check 016a- Multi-Instanzen Datenzugriff (FRS).
  /// </summary>
  internal class CheckMultiInstanceDataAccess : ISemanticRule
  {
    /// <summary>
    /// Per-call state, overwritten at the start of every Check.
    /// </summary>
    private ISemanticContext m_Context;
    private List<IFeedbackEntry> m_Result;

    /// <summary>
    /// Checks for kate semantics no. 016.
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

      IFNode node = m_Context.CurrentNode;
      IIdentWrapper ident = GetIdent(node);
      // Non-fail-safe idents are never checked, whatever kind of access they are.
      if (ident == null || !ident.IsFailSafe)
      {
        return m_Result;
      }

      IInterfaceAccessWrapper multiInstanceInterfaceAccess;
      ISimaticStorageExtended multiInstanceCall;
      // The global-access test comes first, and a match ends the check with one warning.
      if (IsMultiInstanceGlobalAccess(ident))
      {
        IFeedbackEntry entry = CreateFeedbackEntry(FeedbackMessage.M_10114, node, ident.VariableName);
        m_Result.Add(entry);
        return m_Result;
      }
      else if (IsMultiInstanceInterfaceAccess(ident, out multiInstanceInterfaceAccess))
      {
        IEnumerable<IAccessObjectWrapper> accessObjects = multiInstanceInterfaceAccess.AccessObjects;
        if (accessObjects.Any())
        {
          // Skip(1) ignores the first access object, so only FB types further down the path count.
          // Example: [FB, FB] warns, but [FB, INT] does not.
          if (accessObjects.Skip(1).Any(accessObject => accessObject.Type.TypeClass == TypeClass.BLOCK_FB))
          {
            IFeedbackEntry entry = CreateFeedbackEntry(FeedbackMessage.M_10164, node, ident.VariableName);
            m_Result.Add(entry);
            return m_Result;
          }
        }

        // Reached only when no nested FB was found; an access in the MULTIINSTANCE section gets
        // M_10163 instead.
        if (multiInstanceInterfaceAccess.Section == Lang.BlockInterface.DOLExternal.Section.MULTIINSTANCE)
        {
          IFeedbackEntry entry = CreateFeedbackEntry(FeedbackMessage.M_10163, node, ident.VariableName);
          m_Result.Add(entry);
          return m_Result;
        }
      }

      // Also reached for an interface access that raised nothing above, so the call test can still
      // add M_10164.
      if (IsMultiInstanceCall(ident, out multiInstanceCall))
      {
        var accessObjects = multiInstanceCall.AccessObjects;
        if (accessObjects.Any())
        {
          if (accessObjects.Skip(1).Any(accessObject => accessObject.Type.TypeClass == TypeClass.BLOCK_FB))
          {
            IFeedbackEntry entry = CreateFeedbackEntry(FeedbackMessage.M_10164, node, ident.VariableName);
            m_Result.Add(entry);
            return m_Result;
          }
        }
      }

      return m_Result;
    }

    private static bool IsMultiInstanceGlobalAccess(IIdentWrapper ident)
    {
      if (ident.IsAnyKindContaining(IdentKind.GlobalAccess))
      {
        IGlobalAccessWrapper globalAccess = ident as IGlobalAccessWrapper;
        if (globalAccess != null)
        {
          // True if the parent or the operand itself is an FB or FX block type, or if the ident
          // kind includes MultiInstanceAccess.
          return globalAccess.ParentOperandType == TypeClass.BLOCK_FB || globalAccess.ParentOperandType == TypeClass.BLOCK_FX || ident.OperandType == TypeClass.BLOCK_FB || ident.OperandType == TypeClass.BLOCK_FX || ident.IsAnyKindContaining(IdentKind.MultiInstanceAccess);
        }
      }

      return false;
    }

    // return the IIdentWrapper of the node.
    // For call nodes we use the CalledInstanceInfo instead of the Ident because the Ident is set
    // to the call's FB or FC TypeName
    private static IIdentWrapper GetIdent(IFNode node)
    {
      if (node.IsCall && node.Connections.HasCalledInstanceInfo)
      {
        return node.Connections.CalledInstanceInfo;
      }

      if (!node.HasIdent)
      {
        return null;
      }

      return node.Ident;
    }

    private bool IsMultiInstanceInterfaceAccess(IIdentWrapper ident, out IInterfaceAccessWrapper interfaceAccess)
    {
      interfaceAccess = ident as IInterfaceAccessWrapper;
      // Needs both the wrapper type and the InterfaceAccess kind, plus either an FB parent or the
      // MultiInstanceAccess kind.
      return interfaceAccess != null && ident.IsAnyKindContaining(IdentKind.InterfaceAccess) && (interfaceAccess.ParentOperandType == TypeClass.BLOCK_FB || ident.IsAnyKindContaining(IdentKind.MultiInstanceAccess));
    }

    private static bool IsMultiInstanceCall(IIdentWrapper ident, out ISimaticStorageExtended multiInstanceAccess)
    {
      // Cleared first so the out value is assigned on every path; the result tells whether the
      // called instance supplied a MultiInstanceAccess.
      multiInstanceAccess = null;
      ICalledInstanceInfo calledInstance = ident as ICalledInstanceInfo;
      if (calledInstance != null && ident.IsAnyKindContaining(IdentKind.MultiInstanceAccess))
      {
        multiInstanceAccess = calledInstance.MultiInstanceAccess;
      }

      return multiInstanceAccess != null;
    }

    private IFeedbackEntry CreateFeedbackEntry(FeedbackMessage feedbackMessage, IFNode node, string variableName)
    {
      // Every entry of this rule is a warning located at the node, with the variable name as its
      // argument.
      return FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Warning, feedbackMessage, m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node), variableName);
    }
  }
}
