/*
 * Lists the UIds of a tree's net elements in ZI order, starting at a given node.
 * GetAllUIdsInZIOrder returns an empty list when the net has no parts, wires or references.
 * Otherwise it yields the powerline wire's UId first, then walks the nodes in the order
 * ParseTreeGetNodesInZIOrder gives. For each node, GetUIdsForNode adds the UIds of its reference,
 * part and negation elements and their wires, leaving out those the parent node also owns in some
 * gate cases. Four per-instance caches keyed by node hold the results, and nothing in this class
 * clears them, so later queries return what the first query found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using GateInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl
{
  internal class AllUIdsInZIOrder : ZIOrderFromTreeBase
  {
    private readonly IDictionary<IFLDNode, IEnumerable<int>> m_GetUIdsOfThisNodeOnlyCache = new PEDictionary<IFLDNode, IEnumerable<int>>(0);
    private readonly IDictionary<IFLDNode, IEnumerable<IFLDNode>> m_ParseTreeGetNodesCache = new PEDictionary<IFLDNode, IEnumerable<IFLDNode>>(0);
    private readonly IDictionary<IFLDNode, IEnumerable<int>> m_GetAllUIdsInZIOrderCache = new PEDictionary<IFLDNode, IEnumerable<int>>(0);
    private readonly IDictionary<IFLDNode, IEnumerable<int>> m_GetUIdsForNodeCache = new PEDictionary<IFLDNode, IEnumerable<int>>(0);

    public AllUIdsInZIOrder(IFLDTree tree, IFLDNet net)
      : base(tree, net)
    {

    }
    private IEnumerable<int> ParseTreeGetUIdsForRootInZIOrder(IFLDNode root)
    {
      foreach (var uid in this.GetPowerlineUId(root))
      {
        yield return uid;
      }

      // The powerline wire is yielded before any node's UIds.
      var nodesInZIOrder = this.ParseTreeGetNodesInZIOrder(root);
      foreach (var node in nodesInZIOrder)
      {
        foreach (var uid in this.GetUIdsForNode(node))
        {
          yield return uid;
        }
      }
    }

    private IEnumerable<int> GetPowerlineUId(IFLDNode root)
    {
      var wire = root?.Tree?.Net?.AccessHelper?.GetPowerlineWire();
      if (wire != null)
      {
        yield return wire.UId;
      }
    }

    /// <summary>
    /// Expands the base class's gate-based list for a node. An entry equal to the node itself is
    /// kept in place, and every other entry is expanded recursively. Example: a list [A, N, B] for
    /// node N gives expand(A), then N, then expand(B).
    /// </summary>
    private IEnumerable<IFLDNode> ParseTreeGetNodesInZIOrder(IFLDNode node)
    {
      #region Exceptions

      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      #endregion
      IEnumerable<IFLDNode> result;
      if (!m_ParseTreeGetNodesCache.TryGetValue(node, out result))
      {
        IList<IFLDNode> listOfNext = this.GetListOfNodesGateBasedFromNode(node);
        var resultList = new List<IFLDNode>();
        foreach (var next in listOfNext)
        {
          if (next == node)
          {
            resultList.Add(next);
          }
          else
          {
            resultList.AddRange(ParseTreeGetNodesInZIOrder(next));
          }
        }

        result = resultList ?? new List<IFLDNode>();
        m_ParseTreeGetNodesCache.Add(node, result);
      }

      return result;
    }

    /// <summary>
    /// Collects up to six UIds in a fixed order: reference, reference wire, part, part wire,
    /// negation part, negation part wire. An empty result is cached as null and returned as an
    /// empty array. A null node is neither looked up nor cached.
    /// </summary>
    private IEnumerable<int> GetUIdsOfThisNodeOnly(IFLDNode node)
    {
      IEnumerable<int> result = null;
      if (node != null && !m_GetUIdsOfThisNodeOnlyCache.TryGetValue(node, out result))
      {
        IList<int> listOfReferences = new List<int>();
        NetElementsFromNode netElementsFromNode = new NetElementsFromNode(node, false);
        if (netElementsFromNode.Reference != null)
        {
          listOfReferences.Add(netElementsFromNode.Reference.UId);
        }
        if (netElementsFromNode.ReferenceWire != null)
        {
          listOfReferences.Add(netElementsFromNode.ReferenceWire.UId);
        }
        if (netElementsFromNode.Part != null)
        {
          listOfReferences.Add(netElementsFromNode.Part.UId);
        }
        if (netElementsFromNode.PartWire != null)
        {
          listOfReferences.Add(netElementsFromNode.PartWire.UId);
        }
        if (netElementsFromNode.NegationPart != null)
        {
          listOfReferences.Add(netElementsFromNode.NegationPart.UId);
        }
        if (netElementsFromNode.NegationPartWire != null)
        {
          listOfReferences.Add(netElementsFromNode.NegationPartWire.UId);
        }
        if (listOfReferences.Count > 0)
        {
          result = listOfReferences;
        }

        m_GetUIdsOfThisNodeOnlyCache.Add(node, result);
      }

      return result ?? new int[0];
    }

    /// <summary>
    /// Runs only when the node has part UIds. It drops every UId its parent also reports, because
    /// the parent already emits those.
    /// </summary>
    private IEnumerable<int> GetUIdsOfThisNodeDoNotReturnUIdsTheParentNodeKnowsToo(IFLDNode node)
    {
      if (node != null)
      {
        if (node.FldParts.UIds.Any())
        {
          var parentUIds = this.GetUIdsOfThisNodeOnly(node?.Parent).ToList();
          foreach (var uid in this.GetUIdsOfThisNodeOnly(node))
          {
            if (!parentUIds.Contains(uid))
            {
              yield return uid;
            }
          }
        }
      }
    }

    /// <summary>
    /// Tab nodes keep all their own UIds and TabOperand nodes give none. Other nodes also keep all
    /// their own UIds, except three cases that drop UIds shared with the parent: the last son of an
    /// A gate, a Nop node, and a Terminal that is the first son of a Tab.
    /// </summary>
    private IEnumerable<int> GetUIdsForNode(IFLDNode node)
    {
      #region Exceptions

      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      #endregion
      IEnumerable<int> result;
      if (!m_GetUIdsForNodeCache.TryGetValue(node, out result))
      {
        switch (node.GateType)
        {
          case GateInterface.GateTypeInternal.Tab:
            {
              result = this.GetUIdsOfThisNodeOnly(node);
            }
            break;
          case GateInterface.GateTypeInternal.TabOperand:
            break;
          default:
            IEnumerable<int> tmpUIds = this.GetUIdsOfThisNodeOnly(node);
            if (IsLastSonOfAnd(node))
            {
              // The filter is a lazy iterator, so the cached sequence runs it again on each
              // enumeration, reading the cached per-node lists.
              tmpUIds = this.GetUIdsOfThisNodeDoNotReturnUIdsTheParentNodeKnowsToo(node);
            }
            else if (node.GateType == GateInterface.GateTypeInternal.Nop)
            {
              tmpUIds = this.GetUIdsOfThisNodeDoNotReturnUIdsTheParentNodeKnowsToo(node);
            }
            else if (node.GateType == GateInterface.GateTypeInternal.Terminal && this.IsFirstSonOfTAB(node))
            {
              tmpUIds = this.GetUIdsOfThisNodeDoNotReturnUIdsTheParentNodeKnowsToo(node);
            }
            result = tmpUIds;
            break;
        }

        if (result == null)
        {
          result = new int[0];
        }

        m_GetUIdsForNodeCache.Add(node, result);
      }

      return result;
    }

    /// <summary>
    /// True only when the parent is an A gate and this node is its last child.
    /// </summary>
    private static bool IsLastSonOfAnd(IFLDNode node)
    {
      if (node != null)
      {
        if (node.Parent?.GateType == GateInterface.GateTypeInternal.A)
        {
          return node.Parent?.Last == node;
        }
      }

      return false;
    }

    private bool IsFirstSonOfTAB(IFLDNode node)
    {
      if (node != null)
      {
        if (node.Parent?.GateType == GateInterface.GateTypeInternal.Tab)
        {
          return node?.Parent?.First == node;
        }
      }

      return false;
    }


    /// <summary>
    /// The ToList call stores a fixed list in the cache, not a lazy sequence.
    /// </summary>
    public IEnumerable<int> GetAllUIdsInZIOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);

      if (Parts.Count + Wires.Count + References.Count == 0)
        return new List<int>();

      IEnumerable<int> result;
      if (!m_GetAllUIdsInZIOrderCache.TryGetValue(start, out result))
      {
        result = ParseTreeGetUIdsForRootInZIOrder(start).ToList();
        m_GetAllUIdsInZIOrderCache.Add(start, result);
      }

      return result;
    }

    public IEnumerable<IFLDNode> GetAllNodesInZIOrder(IFLDNode start)
    {
      this.CheckNodeBelongsToTree(start);
      // Returns the cached list for the node, the same one that drives the UId walk.
      return this.ParseTreeGetNodesInZIOrder(start);
    }
  }
}
