/*
 * Builds a list of rungs and a map from part UId to rung number, either for a whole network or for
 * one TAB wire. Each factory runs the private constructor, then fills RungInfos, then builds
 * PartUIdToRungNumber from them. The map is derived from RungInfos, so that order is required.
 * Rung numbers are positions in RungInfos, counted from 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using DOLPrivateFLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using GateInterfaceDll = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl
{
  internal class RungInfoList
  {
    private readonly DOLPrivateFLDInterface.IFLDNode m_Root;

    private readonly DOLPrivateFLDInterface.IFLDWire m_Tab;

    /// <summary>
    /// tab stays null for the network case; only the TAB path reads m_Tab.
    /// </summary>
    private RungInfoList(DOLPrivateFLDInterface.IFLDNode root, DOLPrivateFLDInterface.IFLDWire tab = null)
    {
      if (root == null)
      {
        throw new ArgumentNullException("root");
      }
      m_Root = root;
      m_Tab = tab;
    }

    public static RungInfoList GetRungInfoListForNetwork(DOLPrivateFLDInterface.IFLDNode root)
    {
      // For a network, each direct son of the root becomes one rung.
      RungInfoList rungInfoList = new RungInfoList(root);
      rungInfoList.SetRungInfosForNetwork();
      rungInfoList.SetPartUIdToRungNumber();
      return rungInfoList;
    }

    public static RungInfoList GetRungInfoListForTAB(DOLPrivateFLDInterface.IFLDNode root,
      DOLPrivateFLDInterface.IFLDWire tab)
    {
      if (tab == null)
      {
        throw new ArgumentNullException("tab");
      }
      RungInfoList rungInfoList = new RungInfoList(root, tab);
      rungInfoList.SetRungInfosForTAB();
      rungInfoList.SetPartUIdToRungNumber();
      return rungInfoList;
    }

    public IList<RungInfo> RungInfos { get; private set; }

    public IDictionary<int, int> PartUIdToRungNumber { get; private set; }

    private void SetRungInfosForTAB()
    {
      RungInfos = new List<RungInfo>();

      DOLPrivateFLDInterface.IFLDNode tabNode;
      // tabNode comes back null when no Tab node in the tree has m_Tab as its wire; rung 0 then
      // belongs to the first matching operand instead.
      IList<DOLPrivateFLDInterface.IFLDNode> tabOperandNodes = GetTabOperandNodes(out tabNode);

      if (tabNode != null)
      {
        // Using RungInfos.Count before the add numbers the rungs 0, 1, 2 and so on, in the order
        // they are added.
        RungInfos.Add(
          new RungInfo(RungInfos.Count)
          {
            UIdsOfRung = tabNode.First.GetZIOrder(false).GetUIdsOfPartsInZIOrder().ToList()
          });
      }

      foreach (DOLPrivateFLDInterface.IFLDNode tabOperandNode in tabOperandNodes)
      {
        // Each matching TAB operand contributes the ZI order of its parent as a further rung.
        RungInfos.Add(
          new RungInfo(RungInfos.Count)
          {
            UIdsOfRung = tabOperandNode.Parent.GetZIOrder(false).GetUIdsOfPartsInZIOrder().ToList()
          });
      }
    }

    private IList<DOLPrivateFLDInterface.IFLDNode> GetTabOperandNodes(
      out DOLPrivateFLDInterface.IFLDNode tabNode)
    {
      IList<DOLPrivateFLDInterface.IFLDNode> tabOperandNodes = new List<DOLPrivateFLDInterface.IFLDNode>();
      IList<DOLPrivateFLDInterface.IFLDNode> tabNodes = new List<DOLPrivateFLDInterface.IFLDNode>();
      // Walks the whole tree from the root depth-first, collecting every TabOperand and Tab node
      // in visiting order.
      GetAllTabOperandNodes(tabOperandNodes, tabNodes, m_Root);

      // The value is also copied into a local because C# does not allow an out parameter inside
      // the lambda below.
      DOLPrivateFLDInterface.IFLDNode tmpTabNode = tabNode =
        tabNodes.Where(a => a.Wire == m_Tab).FirstOrDefault();

      return
        tabOperandNodes.Where(
          a =>
          {
            // An operand with WireKey 0 is matched through its nearest Tab ancestor and belongs to
            // this TAB only if that ancestor is tabNode. If tabNode is null, an operand with no
            // Tab ancestor also matches, since both sides are then null.
            if (a.WireKey == 0)
            {
              DOLPrivateFLDInterface.IFLDNode parent = a;
              while (parent != null && parent.GateType != GateInterfaceDll.GateTypeInternal.Tab)
              {
                parent = parent.Parent;
              }
              return parent == tmpTabNode;
            }
            // Any other operand matches only when its WireKey equals the UId of the TAB wire.
            return a.WireKey == m_Tab.UId;
          }).ToList();
    }

    private void GetAllTabOperandNodes(IList<DOLPrivateFLDInterface.IFLDNode> tabOperandNodes,
      IList<DOLPrivateFLDInterface.IFLDNode> tabNodes, DOLPrivateFLDInterface.IFLDNode node)
    {
      if (node != null)
      {
        // Nodes of other gate types are not collected, but their sons are still searched.
        switch (node.GateType)
        {
          case GateInterfaceDll.GateTypeInternal.TabOperand:
            tabOperandNodes.Add(node);
            break;
          case GateInterfaceDll.GateTypeInternal.Tab:
            tabNodes.Add(node);
            break;
        }

        foreach (DOLPrivateFLDInterface.IFLDNode son in node.GetSonNodes())
        {
          GetAllTabOperandNodes(tabOperandNodes, tabNodes, son);
        }
      }
    }

    private void SetRungInfosForNetwork()
    {
      RungInfos = new List<RungInfo>();
      if (m_Root != null)
      {
        foreach (DOLPrivateFLDInterface.IFLDNode son in m_Root.GetSonNodes())
        {
          RungInfos.Add(
            new RungInfo(RungInfos.Count)
            {
              UIdsOfRung = son.GetZIOrder(false).GetUIdsOfPartsInZIOrder().ToList()
            });
        }
      }
    }

    private void SetPartUIdToRungNumber()
    {
      PartUIdToRungNumber = new Dictionary<int, int>();
      if (RungInfos != null)
      {
        foreach (RungInfo rungInfo in RungInfos)
        {
          foreach (int uId in rungInfo.UIdsOfRung)
          {
            // Dictionary.Add throws ArgumentException if the same UId appears twice, whether in
            // two rungs or twice in one rung.
            PartUIdToRungNumber.Add(uId, rungInfo.RungNumber);
          }
        }
      }
    }
  }
}
