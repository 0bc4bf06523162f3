/*
 * Creates wires from parsed wire objects, given a map from each network element to its integer
 * UID.
 */
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    internal interface IWiresCreator
    {
        void CreateWires(IEnumerable<IWire> wires, Dictionary<INetworkElement, int> networkElementUIds);
    }
}
