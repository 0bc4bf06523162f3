/*
 * Checks the nodes wired to a Move gate for forbidden data types. For a Move node, every connected
 * non-routable node that has an ident is examined, and M_10270 is reported when its source or
 * destination type class is ARRAY or BLOCK_DB. Other gate types give an empty list. The result
 * list is local to each call, and only the context is kept in a field, for building the entries.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
  /// <summary>
  /// This class implements a semantic rule according to KATE SemanticCheck 002-Move und Vergleich mit falschem Wire-Type (FRS).
  /// </summary>
  internal class CheckMoveWiringType : ISemanticRule
  {
    /// <summary>
    /// Set on each Check call; AddErrorFProgDataType reads its section and block.
    /// </summary>
    private ISemanticContext m_Context;

    /// <summary>
    /// Checks for kate semantics no. 002.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    /// A List of IFeedbackEntries.
    /// </returns>
    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      m_Context = context;
      List<IFeedbackEntry> results = new List<IFeedbackEntry>();

      if (context.CurrentNode.GateType == GateType.Move)
      {
        CheckNodes(context.CurrentNode.Connections.AllNonRoutableNodes, results);
      }

      return results;
    }

    private void CheckNodes(IEnumerable<IFNode> nodes, ICollection<IFeedbackEntry> results)
    {
      // Nodes without an ident are skipped because the warning text uses node.Ident.TypeName.
      foreach (IFNode node in nodes.Where(t => t.HasIdent))
      {
        CheckNode(node, results);
      }
    }

    private void CheckNode(IFNode node, ICollection<IFeedbackEntry> results)
    {
      // The two checks run independently, so a node with SrcType ARRAY and DestType BLOCK_DB gets
      // two identical warnings. ARRAY on both sides gives only one, because each check uses OR.
      CheckForWrongArray(node, results);
      CheckForWrongDbMove(node, results);
    }

    private void CheckForWrongArray(IFNode fNode, ICollection<IFeedbackEntry> results)
    {
      if (fNode.SrcType == TypeClass.ARRAY || fNode.DestType == TypeClass.ARRAY)
      {
        AddErrorFProgDataType(fNode, results);
      }
    }

    private void CheckForWrongDbMove(IFNode node, ICollection<IFeedbackEntry> results)
    {
      if (node.SrcType == TypeClass.BLOCK_DB || node.DestType == TypeClass.BLOCK_DB)
      {
        AddErrorFProgDataType(node, results);
      }
    }

    private void AddErrorFProgDataType(IFNode node, ICollection<IFeedbackEntry> results)
    {
      // Every entry is a warning located at the offending node, with its type name as the message
      // argument.
      IFeedbackEntry entry =
        FeedbackEntryFactory.CreateFeedbackEntry(
          m_Context.Section,
          MessageClass.Warning,
          FeedbackMessage.M_10270,
          m_Context.CurrentFBlock,
          FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
          node.Ident.TypeName);

      results.Add(entry);
    }
  }
}
