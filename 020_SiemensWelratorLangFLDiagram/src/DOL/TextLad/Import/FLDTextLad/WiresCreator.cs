/*
 * Copies parsed wires into the exchange network. Each parser wire becomes one new exchange wire
 * with a UId drawn from the FLD net. Each of its connections becomes a connection to a part, a
 * call part parameter, an operand reference, an open branch or a power rail. The UId dictionaries
 * passed in map parser objects to the UIds already given to them, so those objects must have UIds
 * before their wires are created.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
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

        public void CreateWires(IEnumerable<IWire> wires, Dictionary<IPart, int> partUIds, Dictionary<IOperandReference, int> referenceUIds, Dictionary<ICallPart, int> callPartUIds, Dictionary<IInstructionPart, int> instructionPartUIds)
        {
            foreach (IWire wire in wires)
            {
                var newWire = CreateNewWire();

                foreach (IConnection connection in wire.Connections)
                {
                    HandleConnection(partUIds, referenceUIds, callPartUIds, instructionPartUIds, newWire, connection);
                }
            }
        }

        private IExchangeWireCurrent CreateNewWire()
        {
            IExchangeWireCurrent newWire = m_NetworkWriter.AddWire();
            newWire.AddUId(GetUId());
            // Wires start as non-powerline. A power rail connection later adds the flag again with
            // its own IsPowerLine value.
            newWire.AddIsPowerline(false);
            return newWire;
        }

        private void HandleConnection(Dictionary<IPart, int> partUIds,
            Dictionary<IOperandReference, int> referenceUIds,
            Dictionary<ICallPart, int> callPartUIds,
            Dictionary<IInstructionPart, int> instructionPartUIds,
            IExchangeWireCurrent newWire,
            IConnection connection)
        {
            switch (connection)
            {
                case IPowerRail _:
                    newWire.AddIsPowerline(connection.IsPowerLine);
                    break;
                case IPartConnection partConnection:
                {
                    int referenceId;
                    // Call parts are checked first and connect through their parameter, leaving
                    // the switch at the break. Instruction parts and plain parts connect by pin
                    // name below.
                    if (partConnection.Part is ICallPart callPart)
                    {
                        referenceId = callPartUIds[callPart];
                        newWire.AddConnectionToCallPartParameter(partConnection.PinName, referenceId, 0);
                        break;
                    }

                    if (partConnection.Part is IInstructionPart instructionPart)
                    {
                        referenceId = instructionPartUIds[instructionPart];
                    }
                    else
                    {
                        // The dictionary indexer throws KeyNotFoundException if the part was given
                        // no UId.
                        referenceId = partUIds[partConnection.Part];
                    }

                    newWire.AddConnectionToPart(partConnection.PinName, referenceId, 0);
                    break;
                }
                case IOperandConnection operandConnection:
                {
                    int referenceId = referenceUIds[operandConnection.Reference];
                    newWire.AddConnectionToReference(referenceId);
                    break;
                }
                case IOpenBranchWireConnection _:
                    // An open branch is written as a connection to the pin name Openbranch with id
                    // 0, not with a looked-up UId.
                    newWire.AddConnectionToPart("Openbranch", 0, 0);
                    break;
                // Any other connection kind adds nothing to the wire.
                default:
                    break;
            }
        }

        private int GetUId()
        {
            return TextLadNetworkCreationHelper.Instance.GetUId(m_FLDNet);
        }
    }
}
