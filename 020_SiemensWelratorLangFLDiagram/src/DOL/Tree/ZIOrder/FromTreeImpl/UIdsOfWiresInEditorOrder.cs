/*
 * Builds the list of wire UIds for a tree node in editor order. It starts from the ZI order given
 * by an injected delegate, then walks the parts that another delegate returns in ZI order and
 * adjusts the list in place for each part. Finally a third delegate sorts the UIds by parameter
 * section. All three delegates are required and are only called through the private wrappers, and
 * the per-part steps always run in the same fixed order before the section sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl
{
  internal class UIdsOfWiresInEditorOrder : ZIOrderFromTreeBase
  {
    private readonly Func<IFLDNode, IEnumerable<int>> m_GetUIdsOfWiresInZIOrder;
    private readonly Func<IFLDNode, IEnumerable<IFLDPart>> m_GetPartsInZIOrder;
    private readonly Action<IList<int>, IFLDNode> m_SortUIdsOfParametersAccordingToSections;

    public UIdsOfWiresInEditorOrder(IFLDTree tree, IFLDNet net, Func<IFLDNode, IEnumerable<int>> getUIdsOfWiresInZIOrder, Func<IFLDNode, IEnumerable<IFLDPart>> getPartsInZIOrder, Action<IList<int>, IFLDNode> sortUIdsOfParametersAccordingToSections)
      : base(tree, net)
    {
      if (getUIdsOfWiresInZIOrder == null)
        throw new ArgumentNullException(nameof (getUIdsOfWiresInZIOrder));
      if (getPartsInZIOrder == null)
        throw new ArgumentNullException(nameof (getPartsInZIOrder));
      if (sortUIdsOfParametersAccordingToSections == null)
        throw new ArgumentNullException(nameof (sortUIdsOfParametersAccordingToSections));
      this.m_GetUIdsOfWiresInZIOrder = getUIdsOfWiresInZIOrder;
      this.m_GetPartsInZIOrder = getPartsInZIOrder;
      this.m_SortUIdsOfParametersAccordingToSections = sortUIdsOfParametersAccordingToSections;
    }

    /// <summary>
    /// Only applies when IsLadClassic is true, and leaves the list unchanged unless both wires
    /// exist, differ and are already in it.
    /// </summary>
    private void MoveLineOutWireBeforeTheFirstOutputParameterWire(
      IList<int> wireUIds,
      IFLDPart part)
    {
      if (!this.IsLadClassic())
        return;
      IFLDWire lineOutWire = (IFLDWire) null;
      IFLDPartConnection connection;
      if (part.AccessHelper.TryGetLineOutConnection(out connection))
        lineOutWire = connection != null ? connection.Wire : (IFLDWire) null;
      // The first output wire is the first connection with a wire other than the line-out wire
      // whose pin is in the Out or Return section and whose direction is not In.
      IFLDWire firstOutputWire = ((IEnumerable<IFLDPartConnection>) part.Connections.Values).Where<IFLDPartConnection>((Func<IFLDPartConnection, bool>) (a =>
      {
        IFLDWire wire = a.Wire;
        if (wire == null || wire == lineOutWire)
          return false;
        Section section = a.Pin.Section;
        if (section != Section.Out && section != Section.Return || a.Pin.Dir == PinDirection.In)
          return false;
        return true;
      })).Select<IFLDPartConnection, IFLDWire>((Func<IFLDPartConnection, IFLDWire>) (a => a.Wire)).FirstOrDefault<IFLDWire>();
      if (lineOutWire == null || firstOutputWire == null || lineOutWire.UId == firstOutputWire.UId || !wireUIds.Contains(lineOutWire.UId) || !wireUIds.Contains(firstOutputWire.UId))
        return;
      // The UId is removed before the index is looked up, so the index already accounts for the
      // shift. For [5, 7, 9] with line-out 9 and first output 7, removal gives [5, 7], the index
      // is 1, and the result is [5, 9, 7].
      wireUIds.Remove(lineOutWire.UId);
      int index = wireUIds.IndexOf(firstOutputWire.UId);
      wireUIds.Insert(index, lineOutWire.UId);
    }

    private void SwitchOrderOfOperandWires(IList<int> wireUIds, IFLDPart part)
    {
      bool switchOrder = false;
      // Coil gates always swap their operand wires; the two conversion gates swap only when
      // IsLadClassic is true, and every other gate type keeps its order.
      switch (part.GateFacade.GateType)
      {
        case GateTypeInternal.O_Coil:
        case GateTypeInternal.OL_Coil:
          switchOrder = true;
          break;
        case GateTypeInternal.GQ_ConvI2I:
        case GateTypeInternal.GQ_ConvD2I:
          switchOrder = this.IsLadClassic();
          break;
      }
      if (!switchOrder)
        return;
      // Input wires are taken in the order GetConnections returns them and passed to the base
      // helper together with the list.
      IList<IFLDWire> list = (IList<IFLDWire>) part.AccessHelper.GetConnections().Where<IFLDPartConnection>((Func<IFLDPartConnection, bool>) (a => a.Pin.Direction == PinDirection.In)).Select<IFLDPartConnection, IFLDWire>((Func<IFLDPartConnection, IFLDWire>) (a => a.Wire)).ToList<IFLDWire>();
      ZIOrderFromTreeBase.SwitchOrderOfUIds(wireUIds, list);
    }

    private void SwitchOrderOfInputParameterWires(IList<int> wireUIds, IFLDPart part)
    {
      switch (part.GateFacade.GateType)
      {
        case GateTypeInternal.EQ_Type:
        case GateTypeInternal.EQ_ElemType:
        case GateTypeInternal.NE_Type:
        case GateTypeInternal.NE_ElemType:
          // For the type comparison gates this step only runs when IsLadClassic is true.
          if (!this.IsLadClassic())
            break;
          IFLDPartConnection lineInCon;
          part.AccessHelper.TryGetLineInConnection(out lineInCon);
          // The line-in connection is left out, so only parameter wires in the In or InOut
          // sections are reordered.
          IList<IFLDWire> list = (IList<IFLDWire>) part.AccessHelper.GetConnections().Where<IFLDPartConnection>((Func<IFLDPartConnection, bool>) (a => a != lineInCon)).Where<IFLDPartConnection>((Func<IFLDPartConnection, bool>) (a =>
          {
            Section section = a.Pin.Section;
            return section == Section.In || section == Section.InOut;
          })).Select<IFLDPartConnection, IFLDWire>((Func<IFLDPartConnection, IFLDWire>) (a => a.Wire)).ToList<IFLDWire>();
          ZIOrderFromTreeBase.SwitchOrderOfUIds(wireUIds, list);
          break;
      }
    }

    private IEnumerable<int> GetUIdsOfWiresInZIOrder(IFLDNode start)
    {
      return this.m_GetUIdsOfWiresInZIOrder(start);
    }

    private IEnumerable<IFLDPart> GetPartsInZIOrder(IFLDNode start)
    {
      return this.m_GetPartsInZIOrder(start);
    }

    private void SortUIdsOfParametersAccordingToSections(IList<int> uIds, IFLDNode node)
    {
      this.m_SortUIdsOfParametersAccordingToSections(uIds, node);
    }

    public IEnumerable<int> GetUIdsOfWiresInEditorOrder(IFLDNode start)
    {
      this.CheckNodeBelongsToTree(start);
      // ToList makes a mutable copy that the per-part steps and the section sort can reorder in
      // place.
      IList<int> wireUIds = (IList<int>) this.GetUIdsOfWiresInZIOrder(start).ToList<int>();
      // The steps run per part in ZI order, so a later part's change acts on the list as earlier
      // parts left it.
      foreach (IFLDPart part in this.GetPartsInZIOrder(start))
      {
        this.MoveLineOutWireBeforeTheFirstOutputParameterWire(wireUIds, part);
        this.SwitchOrderOfOperandWires(wireUIds, part);
        this.SwitchOrderOfInputParameterWires(wireUIds, part);
      }
      // The section sort runs last and therefore sees the list after every per-part change.
      this.SortUIdsOfParametersAccordingToSections(wireUIds, start);
      return (IEnumerable<int>) wireUIds;
    }
  }
}
