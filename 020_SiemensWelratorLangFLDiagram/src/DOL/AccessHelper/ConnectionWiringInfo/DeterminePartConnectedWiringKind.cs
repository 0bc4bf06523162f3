/*
 * Classifies how a wired part connection is connected, as a combination of flags.
 * GetConnectedWiringKind first takes the connection's wiring state. A powerline, unwired or
 * erroneous state settles the result at once; any other state goes to DetermineKind, which adds
 * direction flags from the wire's references and part connections. On a short wire it then
 * inspects the part at the other end. If that part is a contact or coil with a free line-out
 * (output side), or without a valid line-in feed (input side), it adds an Only flag that also
 * records whether that part is negated.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionWiringInfo
{
    using PartConnectedWiringKind = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.PartConnectedWiringKind;
    using PinNames = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;

    /// <summary>
    /// Class to get informations about the wiring kind of the current part connection.
    /// E.g. WireKind (ShortBranches, Branches, Contact, ...)
    /// </summary>
    internal class DeterminePartConnectedWiringKind : DeterminePartConnectedWiringBase
    {
        public DeterminePartConnectedWiringKind(IFLDPartConnection partConnection)
            : base(partConnection)
        {
        }

        /// <summary>
        /// The wired state of the part connection.
        /// </summary>
        private PartConnectedWiringState ConnectedWiringState
        {
            // Read through the connection's own access helper on every call, so the state is
            // recomputed each time and is not cached in this class.
            get
            {
                return PartConnection.AccessHelper.ConnectionWiringInfo.ConnectedWiringState;
            }
        }

        /// <summary>
        /// Flags are combined with OR, so one wire can carry a reference direction and a part
        /// direction together. A wire with no references and fewer than two part connections keeps
        /// NoWire.
        /// </summary>
        private PartConnectedWiringKind DetermineKind()
        {
            PartConnectedWiringKind retVal = PartConnectedWiringKind.NoWire;

            IFLDWire wire = Wire;

            if (wire != null)
            {
                // The direction to a reference depends only on which connection sits first. For a
                // wire [reference, this pin], ReferenceToPart is set; for [this pin, reference],
                // PartToReference is set.
                if (wire.AccessHelper.GetReferences().Any())
                {
                    IFLDReference firstReference = wire.Connections[0]?.AsReference;

                    if (firstReference != null)
                    {
                        retVal |= PartConnectedWiringKind.ReferenceToPart;
                    }
                    else
                    {
                        retVal |= PartConnectedWiringKind.PartToReference;
                    }
                }

                int partConnectionCount = wire.AccessHelper.GetPartConnections().Count();

                // Index 0 on the wire is taken as the driving end. If this connection is first, it
                // feeds the other parts; otherwise another part feeds it. The matching neighbour
                // check follows in each case.
                if (partConnectionCount >= 2)
                {
                    if (wire.Connections.IndexOf(PartConnection) == 0)
                    {
                        retVal |= PartConnectedWiringKind.ThisPartToPart;

                        retVal |= CheckForPartsAtOutputWire();
                    }
                    else
                    {
                        retVal |= PartConnectedWiringKind.PartToThisPart;

                        retVal |= CheckForPartsAtInputWire();
                    }
                }
            }

            return retVal;
        }
        
        /// <summary>
        /// Only a short wire has exactly two connections, so index 1 is the single part this
        /// connection drives. Long wires get no Only flag.
        /// </summary>
        private PartConnectedWiringKind CheckForPartsAtOutputWire()
        {
            PartConnectedWiringKind retVal = PartConnectedWiringKind.NoWire;

            if (ConnectedWiringState == PartConnectedWiringState.ShortWire)
            {
                IFLDPart connectedPart = GetPartFromWireAtConnectionIndex(Wire, 1);

                if (connectedPart != null)
                {
                    GateTypeInternal gateType = connectedPart.GateFacade.GateType;

                    if (gateType == GateTypeInternal.Coil || 
                        gateType == GateTypeInternal.Contact)
                    {
                        IFLDPartConnection lineOutConn;
                        if (!connectedPart.AccessHelper.TryGetLineOutConnection(out lineOutConn))
                        {
                            lineOutConn = null;
                        }
                        
                        //No Filter Line out must be connected to a free wire.
                        if (lineOutConn != null)
                        {
                            // The neighbour qualifies only when its line-out is free. A contact or
                            // coil whose line-out continues on another wire adds nothing.
                            if (lineOutConn.AccessHelper.ConnectionWiringInfo.ConnectedWiringState ==
                                PartConnectedWiringState.NotConnected)
                            {
                                retVal |= SetKindBasedOnNextPartInformation(gateType, IsPartNegated(connectedPart));
                            }
                        }
                    }
                }
            }

            return retVal;
        }
                
        /// <summary>
        /// Mirrors the output check. On a short wire this connection is not first, so index 0 is
        /// the single part feeding it.
        /// </summary>
        private PartConnectedWiringKind CheckForPartsAtInputWire()
        {
            PartConnectedWiringKind retVal = PartConnectedWiringKind.NoWire;

            if (ConnectedWiringState == PartConnectedWiringState.ShortWire)
            {
                IFLDPart connectedPart = GetPartFromWireAtConnectionIndex(Wire, 0);

                if (connectedPart != null)
                {
                    GateTypeInternal gateType = connectedPart.GateFacade.GateType;

                    if (gateType == GateTypeInternal.Coil ||
                        gateType == GateTypeInternal.Contact)
                    {
                        IFLDPartConnection lineInConn;
                        if (!connectedPart.AccessHelper.TryGetLineInConnection(out lineInConn))
                        {
                            lineInConn = null;
                        }
                        // A neighbour without a line-in connection is treated as Error, which
                        // falls into the cases that add the flag.
                        PartConnectedWiringState lineInConnState = lineInConn != null ? lineInConn.AccessHelper.ConnectionWiringInfo.ConnectedWiringState : PartConnectedWiringState.Error;
                        bool hasValidReferenceConnection = true;

                        // The flag is added only when the neighbour's line-in has no valid feed:
                        // unwired, erroneous or on the powerline. A long wire counts as valid. A
                        // short wire counts as valid unless its first reference has no operand.
                        // Example: a contact whose line-in short wire ends at a reference with a
                        // null Operand adds OnlyContact.
                        switch (lineInConnState)
                        {
                            case PartConnectedWiringState.NotConnected:
                            case PartConnectedWiringState.Error:
                            case PartConnectedWiringState.Powerline:

                                hasValidReferenceConnection = false;
                                break;

                            case PartConnectedWiringState.LongWire:
                              
                                hasValidReferenceConnection = true;  
                                break;

                            case PartConnectedWiringState.ShortWire:
                            
                                IFLDReference connReference = lineInConn?.Wire?.AccessHelper.GetReferences()?.FirstOrDefault();

                                if (connReference != null && connReference.Operand == null)
                                {
                                    hasValidReferenceConnection = false;
                                }   
                                break;
                        }

                        if (!hasValidReferenceConnection)
                        {
                            retVal |= SetKindBasedOnNextPartInformation(gateType, IsPartNegated(connectedPart));
                        }
                    }
                }
            }

            return retVal;
        }

        private static IFLDPart GetPartFromWireAtConnectionIndex(IFLDWire wire, int connectionIndex)
        {
            // Yields null when the wire is null or the entry at that index is not a part
            // connection.
            IFLDPartConnection connection = wire?.Connections[connectionIndex]?.AsPartConnection;

            return connection?.Part;
        }

        private static bool IsPartNegated(IFLDPart part)
        {
            // The neighbour's negation is read from its Q pin connection.
            return part.AccessHelper.GetConnection(PinNames.Q).Negated;
        }

        private static PartConnectedWiringKind SetKindBasedOnNextPartInformation(GateTypeInternal gateTypeNextPart, bool nextPartIsNegated)
        {
            // Each call sets at most one flag; gate types other than Contact and Coil give NoWire.
            // Example: a negated contact gives OnlyContactNegated, and a plain coil gives
            // OnlyCoil.
            PartConnectedWiringKind retVal = PartConnectedWiringKind.NoWire;
                        
            if (nextPartIsNegated)
            {
                if (gateTypeNextPart == GateTypeInternal.Contact)
                {
                    retVal |= PartConnectedWiringKind.OnlyContactNegated;
                }
                else if (gateTypeNextPart == GateTypeInternal.Coil)
                {
                    retVal |= PartConnectedWiringKind.OnlyCoilNegated;
                }
            }
            else
            {
                if (gateTypeNextPart == GateTypeInternal.Contact)
                {
                    retVal |= PartConnectedWiringKind.OnlyContact;
                }
                else if (gateTypeNextPart == GateTypeInternal.Coil)
                {
                    retVal |= PartConnectedWiringKind.OnlyCoil;
                }
            }

            return retVal;
        }
        #region public method
        /// <summary>
        /// Determines the wired kind of the connection.
        /// </summary>
        public PartConnectedWiringKind GetConnectedWiringKind()
        {
            PartConnectedWiringKind retVal = PartConnectedWiringKind.NoWire;

            // Powerline returns ConnectedToPowerline alone, without looking at the wire's other
            // connections. NotConnected and Error give NoWire, and every other state is examined
            // by DetermineKind.
            switch (ConnectedWiringState)
            {
                case PartConnectedWiringState.Powerline:
                    retVal |= PartConnectedWiringKind.ConnectedToPowerline;
                    break;
                case PartConnectedWiringState.NotConnected:
                case PartConnectedWiringState.Error:
                    retVal = PartConnectedWiringKind.NoWire;
                    break;
                default:
                    retVal |= DetermineKind();
                    break;
            }
            
            return retVal;
        }

        #endregion public method
    }
}
