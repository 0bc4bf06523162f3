/*
 * Writes a network's parsed wires into the exchange writer. Each parsed wire becomes one exchange
 * wire with a fresh UID from the net, and each of its connections is attached to an endpoint
 * looked up in the map of element UIDs. Endpoints missing from the map are skipped without error,
 * so the map must be filled for all parts, calls and operands before CreateWires runs.
 */
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
  internal class WiresCreator : IWiresCreator
  {
    private readonly IExchangeNetCurrent m_NetworkWriter;
    private readonly IFLDNet m_FLDNet;

    public WiresCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet)
    {
      m_NetworkWriter = networkWriter;
      m_FLDNet = fldNet;
    }

    public void CreateWires(IEnumerable<IWire> wires, Dictionary<INetworkElement, int> networkElementUIds)
    {
      foreach (var wire in wires)
      {
        var newWire = CreateNewWire();
        foreach (var connection in wire.Connections)
        {
          HandleConnection(networkElementUIds, newWire, connection);
        }
      }
    }

    private IExchangeWireCurrent CreateNewWire()
    {
      var newWire = m_NetworkWriter.AddWire();
      newWire.AddUId(GetUId());
      // Every wire starts as a non-powerline; an IPowerRail connection later calls AddIsPowerline
      // again with its own flag.
      newWire.AddIsPowerline(false);
      return newWire;
    }

    private void HandleConnection(
      Dictionary<INetworkElement, int> networkElementUIds,
      IExchangeWireCurrent newWire,
      IConnection connection)
    {
      switch (connection)
      {
        case IPowerRail _:
          newWire.AddIsPowerline(connection.IsPowerLine);
          break;
        case IPartConnection partConnection:
          switch (partConnection.Part)
          {
            case ICallPart call:
              // Call parts are attached as call parameters and other parts by pin name; both pass
              // 0 as the last argument.
              if (networkElementUIds.TryGetValue(call, out var callUId))
              {
                newWire.AddConnectionToCallPartParameter(partConnection.PinName, callUId, 0);
              }
              break;
            default:
              if (networkElementUIds.TryGetValue(partConnection.Part, out var partUId))
              {
                newWire.AddConnectionToPart(partConnection.PinName, partUId, 0);
              }
              break;
          }
          break;
        case IOperandConnection operandConnection:
          if (networkElementUIds.TryGetValue(operandConnection.Reference, out var referenceUId))
          {
            newWire.AddConnectionToReference(referenceUId);
          }
          break;
        case IOpenBranchWireConnection _:
          // Open branches need no lookup and attach to the fixed pin name Openbranch with UID 0;
          // connection types not matched here are ignored.
          newWire.AddConnectionToPart("Openbranch", 0, 0);
          break;
      }
    }

    private int GetUId()
    {
      return TextFldNetworkCreationHelper.Instance.GetUId(m_FLDNet);
    }

  }
}
