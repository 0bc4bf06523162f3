using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System.Collections.Generic;


namespace Siemens.Welrator.Lang.FLDiagram.DOL
{
  internal static class ReplaceOpenbranchAsFirstOutputOfTABInFBD
  {
    /// <summary>
    /// Only acts on a wire with more than two connections, in a net without a powerline wire, whose
    /// connection [1] is an open-branch pin; returns true when a joker replaced it.
    /// </summary>
    public static bool Replace(IFLDWire wire)
    {
      var result = false;
      if (wire != null)
      {
        if (wire.AccessHelper.ConnectionCount > 2 && // connection to multiple partConnections
          wire.Net != null && wire.Net.AccessHelper.GetPowerlineWire() == null && // not wired to powerline
          wire.Connections[1] is IFLDPartConnection && ((wire.Connections[1] as IFLDPartConnection).UId.Name == PinNames.Open)) // first IFLDPartConnection is a Openbranch

        {
          var wire_Index = 0;
          if (wire.Connections[0] is IFLDPartConnection)      // start by part: insert the joker there
          {
            // With a part at [0], the joker goes directly after that part in the net's part list.
            wire_Index = wire.Connections[0].AsPartConnection.Part.PartIndexInNetPartsList + 1; // +1 because the openbranch is not part of the net (not created yet)
          }
          else if (wire.Connections[0] is IFLDReference && wire.Connections[2] is IFLDPartConnection)
          { // start by reference, insert the joker at the position of second in the wire's connection list where the first connection is on. The first partconnection is at position [2]
            // With a reference at [0], the joker takes the index of the part behind connection
            // [2]; if neither case matches the joker is inserted at index 0.
            wire_Index = wire.Connections[2].AsPartConnection.Part.PartIndexInNetPartsList;
          }
          var joker = wire.Net.NetBuilder.CreatePart(null, GateTypeInternal.Joker, ElementAddMode.Insert, wire_Index);
          joker.Expand();
          // The open branch at [1] is removed first, then the joker's branch pin is inserted at
          // the same position, so the joker becomes the first output of the wire.
          wire.WireBuilder.Remove(1);  // first IFLDPartConnection is a Openbranch
          wire.WireBuilder.AddConnection(joker.AccessHelper.GetConnection(PinNames.Branch), ElementAddMode.Insert, 1);
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// Returns true if at least one wire was changed; every wire is visited even after a change.
    /// </summary>
    public static bool Replace(IEnumerable<IFLDWire> wires)
    {
      var result = false;
      if (wires != null)
      {
        foreach (var w in wires)
        {
          if (Replace(w)) {result = true;}
        }
      }
      return result;
    }   
  }
}
