/*
 * Supplies a ZI order check with the net's parts, wires and root node, the sorting and fixing
 * options and a settable Routed flag. It also gives part uid lists in ZI order and in powerline
 * order, each computed from a start node the caller gives.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface
{
    internal interface IZIOrderDependency
    {
        bool Routed { get; set; }
        bool SortPartsConnectedToORWire { get; }
        bool SortORInTABWire { get; }
        bool FixZIOrderIfPossible { get; }
        IFLDDictionary<int, IFLDPart> Parts { get; }
        IEnumerable<IFLDWire> Wires { get; }
        IFLDNode Root { get; }

        IList<int> GetUIdsOfPartsInZIOrder(IFLDNode start);
        IList<int> GetUIdsOfPartsInPowerlineOrder(IFLDNode start);
    }
}
