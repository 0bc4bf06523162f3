/*
 * Checks that every wire and part of an FLD net can be flagged as determined, using the
 * ICalcNetworkData object held in each element's ClientData. Calc clears those flags and seeds the
 * wires that need no predecessor: power lines, wires tied to a suitable reference, and wires whose
 * part pins are all optional. It then repeats passes over all wires and parts until a pass flags
 * nothing new. A wire is flagged once its first connection is, and a part once all its input
 * connections are, which in turn flags some of its outputs. Any wire or part left unflagged makes
 * the run fail with a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using GateInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Statements;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    internal class CalcNetwork
    {
        /// <summary>
        /// Messages from the latest Calc. Calc clears it at the start, and it holds at most one
        /// entry because the final check stops at the first undetermined element.
        /// </summary>
        private readonly IList<string> m_Failures = new List<string>(0);

        private IFLDNet m_Net;

        internal CalcNetwork(IFLDNet net)
        {
            if (net == null)
                throw new ArgumentNullException("net");
            m_Net = net;
        }

        private IFLDNet Net { get { return m_Net; } }

        private IDictionary<int, IFLDWire> Wires { get { return Net.Wires; } }

        private IDictionary<int, IFLDPart> Parts { get { return Net.Parts; } }

        private IDictionary<int, IFLDReference> References { get { return Net.References; } }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored messages.
        /// </summary>
        public string[] FailuresInLastRun { get { return m_Failures.ToArray(); } }

        /// <summary>
        /// Every wire, part, part connection and reference must carry an ICalcNetworkData in
        /// ClientData, or the cast throws InvalidCastException. Part connections are reached
        /// through the part's AccessHelper rather than through wires.
        /// </summary>
        private void ResetDeterminedState()
        {
            foreach (var item in Wires.Values)
            {
                ((ICalcNetworkData)item.ClientData).Determined = false;
            }
            foreach (var item in Parts.Values)
            {
                ((ICalcNetworkData)item.ClientData).Determined = false;
                foreach (var conn in item.AccessHelper.GetConnections())
                {
                    ((ICalcNetworkData)conn.ClientData).Determined = false;
                }
            }
            foreach (var item in References.Values)
            {
                ((ICalcNetworkData)item.ClientData).Determined = false;
            }
        }

        private void Destined(IFLDWire wire)
        {
            if (wire.Powerline) {
                SetDetermined(wire);
                return; 
            }
            if (wire.Layer.IsLayerCode) {
                DestinedCodeLayer( wire); 
                return; 
            }
            DestinedNotCodeLayer( wire);
        }

        private void DestinedCodeLayer(IFLDWire wire)
        {
            // Each reference connection found is stored as the wire's Reference. The first one
            // accepted by IsDestined ends the scan and flags the wire. If none is accepted, the
            // last reference scanned stays stored and the wire stays unflagged.
            for (int i = 0; i < wire.AccessHelper.ConnectionCount; i++)
            {
                if (wire.Connections[i] is IFLDReference)
                {
                    IFLDReference destinationRef = wire.Connections[i] as IFLDReference;
                    wire.PlusGeneratorWireData().Reference = destinationRef;
                    if (IsDestined(destinationRef))
                    {
                        SetDetermined(wire);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A reference qualifies only if its ident is present and is not a label, and its part pin
        /// can be found. It is also rejected if it is a ComplexOperStat simple access on an input
        /// or in-out pin.
        /// </summary>
        private bool IsDestined(IFLDReference reference)
        {
            if (reference.Ident == null)
                return false;
            if (reference.Ident is ILabel)
                return false;
            IFLDPinInstance pinInstance = null;
            // On a wire with up to two connections, the pin comes from GetPartPin. On a larger
            // wire, only the layout with this reference first and a part connection second is
            // accepted, and the pin of connection 1 is used. A null Wire fails both tests and
            // returns false.
            if (reference.Wire != null && reference.Wire.AccessHelper.ConnectionCount <= 2)
            {
                pinInstance = reference.GetPartPin();
            }
            else if (reference.Wire != null && reference.Wire.Connections[0] is IFLDReference && (IFLDReference)reference.Wire.Connections[0] == reference && reference.Wire.Connections[1] is IFLDPartConnection)
            {
                pinInstance = ((IFLDPartConnection)reference.Wire.Connections[1]).Pin;
            }
            else
            {
                return false;
            }
            if (pinInstance.Dir == PinDirection.Input || pinInstance.Dir == PinDirection.InOut)
            {
                ISimpleAccess simpleAccess = reference.Ident as ISimpleAccess;
                if (simpleAccess != null && simpleAccess.Range == OperandRange.ComplexOperStat)
                    return false;
            }
            return true;
        }

        // Returns 1 if the wire was set to determined, 0 otherwise.
        private int SetDetermined(IFLDWire wire)
        {
            // A wire from a reference into pin P09Q of a coil is held back, returning 0, until
            // both the coil part and its third connection (index 2 of Connections.Values) are
            // determined. Calc retries the wire on later passes.
            if (wire.AccessHelper.ConnectionCount == 2
                && wire.Connections[0] is IFLDReference
                && wire.Connections[1] is IFLDPartConnection
                && ((IFLDPartConnection)wire.Connections[1]).Pin.UId.Equals(PinNames.P09Q)
                && ((IFLDPartConnection)wire.Connections[1]).Part.GateFacade.GateType == GateInterface.GateTypeInternal.Coil
                && (!((ICalcNetworkData)((IFLDPartConnection)wire.Connections[1]).Part.ClientData).Determined
                || !((ICalcNetworkData)((IFLDPartConnection)wire.Connections[1]).Part.Connections.Values[2].ClientData).Determined))
            {
                return 0;
            }
            // Connection 0 is the wire's source and is left untouched. A power line has no such
            // source, so all its connections are flagged. Example: a non-power wire with 3
            // connections flags connections 1 and 2.
            int i = wire.Powerline ? 0 : 1;
            ((ICalcNetworkData)wire.ClientData).Determined = true;
            for (; i < wire.AccessHelper.ConnectionCount; i++)
            {
                SetDetermined(wire.Connections[i], true);
            }
            return 1;
        }

        /// <summary>
        /// Connections that are neither references nor part connections always read as not
        /// determined.
        /// </summary>
        private bool Determined(IFLDWireConnection connection)
        {
            bool res = false;
            if (connection is IFLDReference)
            {
                res = ((ICalcNetworkData)((IFLDReference)connection).ClientData).Determined;
            }
            else if (connection is IFLDPartConnection)
            {
                res = ((ICalcNetworkData)((IFLDPartConnection)connection).ClientData).Determined;
            }
            return res;
        }

        private void SetDetermined(IFLDWireConnection connection, bool determined)
        {
            if (connection is IFLDReference)
            {
                ((ICalcNetworkData)((IFLDReference)connection).ClientData).Determined = determined;
            }
            else if (connection is IFLDPartConnection)
            {
                ((ICalcNetworkData)((IFLDPartConnection)connection).ClientData).Determined = determined;
            }
        }

        private void DestinedNotCodeLayer(IFLDWire wire)
        {
            // Starts true, so a wire with no connections, or whose pins all have cardinality
            // ZeroOrOne or ZeroOrMany, is flagged.
            bool determined = true;
            for (int i = 0; i < wire.AccessHelper.ConnectionCount; i++)
            {
                if (wire.Connections[i].AsReference != null)
                {
                    var reference = wire.Connections[i].AsReference;
                    if (!IsDestinedNotCodeLayer(reference))
                    {
                        // A rejected reference is skipped and does not clear the flag.
                        continue;
                    }
                    wire.PlusGeneratorWireData().Reference = reference;
                    // An accepted reference sets the flag back to true even if an earlier pin
                    // cleared it, and ends the scan.
                    determined = true;
                    break;
                }
                // Any connection that is not a reference is read as a part connection.
                IFLDPinInstance pin = wire.Connections[i].AsPartConnection.Pin;
                // A pin with any other cardinality blocks seeding, unless a later accepted
                // reference overrides it.
                if (Cardinality.ZeroOrOne != pin.Card && Cardinality.ZeroOrMany != pin.Card)
                {
                    determined = false;
                }
            }
            if (determined)
            {
                SetDetermined(wire);
            }
        }

        private bool IsDestinedNotCodeLayer(IFLDReference reference)
        {
            // Accepts a reference with no ident, a peripheral operand, or a constant.
            return reference.Ident == null || reference.Ident.Scope == OperandScope.Peripheral || reference.Ident is IConstant;
        }

        private bool CheckAllPartsAndWiresAreDetermined()
        {
            // Wires are checked before parts, and the first undetermined element ends the check.
            // References and part connections are not checked.
            foreach(var wire in Wires.Values)
            {
                if(!((ICalcNetworkData)wire.ClientData).Determined)
                {
                    m_Failures.Add(string.Format("Wire {0} is not calced.", wire.UId));
                    return false;
                }
            }
            foreach(var part in Parts.Values)
            {
                if (!((ICalcNetworkData)part.ClientData).Determined)
                {
                    m_Failures.Add(string.Format("Part {0} is not calced.", part.UId));
                    return false;
                }
            }
            return true;
        }

        // Returns 1 if the wire was set to determined, 0 otherwise.
        private int Calc(IFLDWire wire)
        {
            // A flagged wire is never unflagged within a run, so each wire returns 1 at most once;
            // this lets the pass loop in Calc end.
            if (((ICalcNetworkData)wire.ClientData).Determined)
            {
                return 0;
            }
            if (wire.AccessHelper.ConnectionCount < 1)
            {
                return 0;
            }
            // The wire follows its first connection. Once that reference or part connection is
            // flagged, typically by SetDetermined(IFLDPart), the wire and its other connections
            // are flagged.
            if (!Determined(wire.Connections[0]))
            {
                return 0;
            }
            return SetDetermined(wire);
        }

        // Returns the number of determined stuff in this part
        private int Calc(IFLDPart part)
        {
            if (((ICalcNetworkData)part.ClientData).Determined)
            {
                return 0;
            }
            int cnt = 0;
            bool complete = true;
            foreach (var connection in part.AccessHelper.GetConnections())
            {
                // Calc(connection) runs before the input check, so an unconnected optional input
                // flagged in this pass already counts. Example: IN1 wired and determined, IN2
                // optional and unconnected: IN2 adds 1 and the part adds 1, returning 2.
                cnt += Calc(connection);
                if (connection.Pin.Dir == PinDirection.Input)
                {
                    complete = complete && ((ICalcNetworkData)connection.ClientData).Determined;
                }
            }
            if (complete)
            {
                SetDetermined(part);
                cnt++;
            }
            return cnt;
        }

        // Returns 1 if the unconnected connection is optional, 0 otherwise
        private int Calc(IFLDPartConnection connection)
        {
            if (((ICalcNetworkData)connection.ClientData).Determined)
            {
                return 0;
            }
            // Only pins with no wire are handled here; wired pins are flagged through wire
            // propagation.
            if (connection.Wire != null)
            {
                return 0;
            }
            if (connection.Optional)
            {
                ((ICalcNetworkData)connection.ClientData).Determined = true;
                return 1;
            }
            return 0;
        }

        private void SetDetermined(IFLDPart part)
        {
            ((ICalcNetworkData)part.ClientData).Determined = true;
            // Input pins are left untouched. Flags set here are not counted, but the pass that
            // called this has already counted the part, so another pass follows.
            foreach (var connection in part.AccessHelper.GetConnections())
            {
                PinDirection dir = connection.Pin.Dir;
                switch (dir)
                {
                    case PinDirection.Output:
                        {
                            DOLPrivate.GateInterface.GateTypeInternal gateType = part.GateFacade.GateType;
                            // For coils, the output connection and the first connection of its
                            // wire are flagged, but not the wire itself. Calc(wire) then picks the
                            // wire up.
                            if (gateType == GateInterface.GateTypeInternal.Coil || gateType == GateInterface.GateTypeInternal.FcCoil)
                            {
                                ((ICalcNetworkData)connection.ClientData).Determined = true;
                                SetDetermined(connection.Wire.Connections[0], true);
                            }
                            else
                            {
                                // OverflowOperand1 and NfOperand1 flag the whole output wire,
                                // subject to the coil check in SetDetermined(wire). Outputs of all
                                // other gate types stay unflagged here.
                                switch (gateType)
                                {
                                    case GateInterface.GateTypeInternal.OverflowOperand1:
                                    case GateInterface.GateTypeInternal.NfOperand1:
                                        {
                                            ((ICalcNetworkData)connection.ClientData).Determined = true;
                                            SetDetermined(connection.Wire);
                                            break;
                                        }
                                }
                            }
                            break;
                        }
                    case (PinDirection.InOut):
                    case (PinDirection.DontCare):
                        {
                            ((ICalcNetworkData)connection.ClientData).Determined = true;
                            break;
                        }
                }
            }
        }

        public bool Calc()
        {
            // Order matters: messages and flags are reset before seeding, and seeding runs before
            // the passes, so flags from an earlier run cannot carry over.
            m_Failures.Clear();
            ResetDeterminedState();
            foreach (var wire in Wires.Values)
            {
                Destined(wire);
            }
            // First Level.
            int cntFLD = 1;
            // The count rises only when a flag goes from false to true, and flags are never
            // cleared here, so the loop ends for any finite net.
            while (cntFLD > 0)
            {
                cntFLD = 0;
                foreach (var wire in Wires.Values)
                {
                    cntFLD += Calc(wire);
                }
                foreach (var part in Parts.Values)
                {
                    cntFLD += Calc(part);
                }
            }
            return CheckAllPartsAndWiresAreDetermined();
        }
    }
}
