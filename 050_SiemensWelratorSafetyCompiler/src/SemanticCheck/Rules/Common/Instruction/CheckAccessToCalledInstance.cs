/*
 * Reports an error when a fail-safe identifier accesses the instance data of a function block call
 * that the same node is wired to. There are two cases: a global access to the instance DB used by
 * that call, or a local access into the multi-instance that call uses. Check filters the current
 * node and picks the case from the identifier kind. Both cases match against the call infos built
 * from the analyzer's wirings for that node. m_Context is set on each Check call and read by the
 * helpers, so Check must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  class CheckAccessToCalledInstance : ISemanticRule
  {
    private ISemanticContext m_Context;

    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      if (context.CurrentNode == null)
        throw new ArgumentException("context.CurrentNode must not be null!");

      m_Context = context;

      List<IFeedbackEntry> result = new List<IFeedbackEntry>();

      IFNode currentNode = m_Context.CurrentNode;

      // Nodes without an identifier, or whose identifier is not fail-safe, return an empty list.
      if (currentNode.HasIdent && currentNode.Ident.IsFailSafe)
      {
        if ((currentNode.Ident.IsAnyKindContaining(IdentKind.GlobalAccessIdent) && IsGlobalAccessToCalledIdb(currentNode)) ||
          (currentNode.Ident.IsAnyKindContaining(IdentKind.LocalAccessIdent) && IsInterfaceAccessToCalledMultiInstance(currentNode)))
        {
          IFeedbackEntry tmp = FeedbackEntryFactory.CreateFeedbackEntry(
            m_Context.Section,
            Automation.CommonServices.MessageClass.Error,
            FeedbackMessage.DirectDbAccessOfCalledInstanceIsNotAllowed,
            m_Context.CurrentFBlock,
            FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(currentNode),
            currentNode.Ident.VariableName);

          result.Add(tmp);
        }
      }

      return result;
    }

    private bool IsGlobalAccessToCalledIdb(IFNode node)
    {
      // Accesses to DBs that are not instance DBs give null here and are never reported.
      IFInstanceDataBlock accessedIdb = node.Ident.DataBlockBase as IFInstanceDataBlock;
      if (accessedIdb == null)
        return false;

      return IsSingleInstanceAccessToWiredCallInstance(node, accessedIdb);
    }

    private bool IsInterfaceAccessToCalledMultiInstance(IFNode node)
    {
      // holt direkt von der Node die Wurzel des Interfacezugriffs
      IFDataMember accessedInterface = m_Context.Analyzer.GetInterfaceDataMember(node);

      // überprüft zuerst ob der Member zu einer Multiinstanz gehört
      if (!accessedInterface.IsMemberOfMultiInstanceDeep)
        return false;

      // Struct-Objekt der MultiInstance lösen, so hat man das gesammte MultiInstance Interface
      IFDataMember accessedMultiInstance = accessedInterface.Parents.
        First(x => x.AreYouA(DataMemberContext.MultiInstance));

      // überprüft ob ein Zugriff auf den gesamten Multiinstance-Bereich vorliegt
      return IsMultiInstanceAccessToWiredCallInstance(node, accessedMultiInstance);
    }

    private bool IsSingleInstanceAccessToWiredCallInstance(IFNode node, IFInstanceDataBlock accessedIdb)
    {
      // Reported only if the accessed instance DB equals the IDB of at least one function block
      // call the node is wired to.
      return GetCallInfosOfNode(node).Any((SemanticCallInfo t) => accessedIdb.Equals(t.IdbOfCalledBlock));
    }

    private bool IsMultiInstanceAccessToWiredCallInstance(IFNode node, IFDataMember accessedMultiInstance)
    {
      return GetCallInfosOfNode(node).Any((SemanticCallInfo t) => accessedMultiInstance.Equals(t.CalledInstanceData));
    }

    /// <summary>
    /// Yields lazily, so Any stops at the first match; wirings whose call node has no entry in
    /// CallInfos are skipped.
    /// </summary>
    private IEnumerable<SemanticCallInfo> GetCallInfosOfNode(IFNode node)
    {
      foreach (WiringInfo i in m_Context.Analyzer.GetWirings(node))
      {
        if (m_Context.Analyzer.CallInfos.TryGetValue(i.CallNode, out SemanticCallInfo callInfo))
        {
          // Calls to blocks other than function blocks are dropped, so wirings to FC calls never
          // lead to this error.
          if (callInfo.CalledBlock.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock)
          {
            yield return callInfo;
          }
        }
      }
    }
  }
}
