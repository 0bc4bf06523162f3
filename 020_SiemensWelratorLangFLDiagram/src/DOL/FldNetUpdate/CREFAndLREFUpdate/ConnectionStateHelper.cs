/*
 * Classifies how a part's pin connection is wired, and offers predicates that group those
 * classifications. GetConnectionState runs a fixed chain of checks on the connection, its wire and
 * the wire's connection count. Only for a two-ended wire does it look at the far end: first a
 * reference, otherwise the other part. Contacts and coils whose other power side is free or on the
 * powerline get their own states, picked by the negation of their Bit pin.
 */
using System.Linq;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate
{
    internal static class ConnectionStateHelper
    {
        /// <summary>
        /// The order of tests matters, because each branch assumes the earlier ones failed: by the
        /// reference test the wire exists, is not a powerline and has exactly two connections.
        /// Every branch assigns a state or throws, so the Undef start value is never returned.
        /// </summary>
        public static ConnectionState GetConnectionState(this IFLDPartConnection connection)
        {
            ConnectionState connectionState = ConnectionState.Undef;

            if (connection == null)
            {
                connectionState = ConnectionState.NoConnection;
            }
            else if (connection.Wire == null)
            {
                connectionState = ConnectionState.ConnectionExistsButNoWire;
            }
            else if (connection.Wire.Powerline)
            {
                connectionState = ConnectionState.Powerline;
            }
            else if (connection.Wire.AccessHelper.ConnectionCount <= 1)
            {
                connectionState = ConnectionState.NotConnected;
            }
            else if (connection.Wire.AccessHelper.ConnectionCount >= 3)
            {
                connectionState = ConnectionState.More;
            }
            else if (connection.Wire.AccessHelper.GetReferences().FirstOrDefault() != null)
            {
                var reference = connection.Wire.AccessHelper.GetReferences().First();

                // A reference counts as having an ident if it has an Ident object or a display
                // name that isn't blank. A null Ident with a non-blank display name therefore
                // still gives OnlyWireAndReferenceWithIdent.
                if (reference.Ident != null || !string.IsNullOrWhiteSpace(reference.DisplayName))
                {
                    connectionState = ConnectionState.OnlyWireAndReferenceWithIdent;
                }
                else
                {
                    connectionState = ConnectionState.OnlyWireAndReferenceNoIdent;
                }
            }
            //This leaves the cases which are 1:1 and contacts/coils
            else
            {
                // The flag is true when the given connection is not at index 0; the far end is
                // then read from Connections[0], otherwise from Connections[1]. A connection at
                // index 1 thus yields the part at index 0, and further down that part's EN pin.
                bool isFirstConnectionWireElement = !(connection.Wire.Connections[0] == connection);
                IFLDPart otherPart = ((IFLDPartConnection)connection.Wire.Connections[isFirstConnectionWireElement ? 0 : 1]).Part;
                GateTypeInternal gateType = otherPart.GateFacade.GateType;
                if (gateType == GateTypeInternal.Contact || gateType == GateTypeInternal.Coil)
                {
                    // The far part's pin chosen here depends on which wire end was given: EN when
                    // the flag is true, ENO when it is false. A short-wire state applies only if
                    // that pin has no wire or sits on the powerline; any other wire on it gives
                    // More.
                    var powerlineConnection = isFirstConnectionWireElement ? otherPart.AccessHelper.GetConnection(PinNames.EN) : otherPart.AccessHelper.GetConnection(PinNames.ENO);

                    if (powerlineConnection.Wire == null || powerlineConnection.Wire.Powerline)
                    {
                        var operandConnection = otherPart.AccessHelper.GetConnection(PinNames.Bit);
                        // The Negated flag of the Bit operand pin picks the normal or negated
                        // variant. The default case is not reached in practice, because the
                        // enclosing test already limits the gate type to Contact or Coil.
                        switch (otherPart.GateFacade.GateType)
                        {
                            case GateTypeInternal.Contact:
                                connectionState = operandConnection.Negated ? ConnectionState.ContactNegatedAndShortWire : ConnectionState.ContactNormalAndShortWire;
                                break;

                            case GateTypeInternal.Coil:
                                connectionState = operandConnection.Negated ? ConnectionState.CoilNegatedAndShortWire : ConnectionState.CoilNormalAndShortWire;
                                break;

                            default:
                                throw new System.NotImplementedException("Only coil or contact gatetypes can get here but it's a different gatetype.");

                        }
                    }
                    else
                    {
                        connectionState = ConnectionState.More;
                    }
                }
                else
                {
                    connectionState = ConnectionState.More;
                }
            }

            return connectionState;
        }

        /// <summary>
        /// True only for the two states where the two-ended wire leads to a reference, with or
        /// without an ident.
        /// </summary>
        public static bool IsConnectedToShortWireAndReference(this ConnectionState connectionState)
        {
            bool value = false;
            switch (connectionState)
            {
                case ConnectionState.OnlyWireAndReferenceWithIdent:
                case ConnectionState.OnlyWireAndReferenceNoIdent:
                    value = true;
                    break;

                default:
                    break;
            }
            return value;
        }

        public static bool IsConnectedToShortWireAndContactAndOperandOnly(this ConnectionState connectionState)
        {
            bool value = false;
            switch (connectionState)
            {
                case ConnectionState.ContactNormalAndShortWire:
                case ConnectionState.ContactNegatedAndShortWire:
                    value = true;
                    break;

                default:
                    break;
            }
            return value;
        }

        public static bool IsConnectedToShortWireAndCoilAndOperandOnly(this ConnectionState connectionState)
        {
            bool value = false;
            switch (connectionState)
            {
                case ConnectionState.CoilNegatedAndShortWire:
                case ConnectionState.CoilNormalAndShortWire:
                    value = true;
                    break;

                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// Every state except the four listed counts as connected, so Powerline, More and all
        /// reference, contact and coil states return true.
        /// </summary>
        public static bool IsConnectedToSomething(this ConnectionState connectionState)
        {
            bool value = true;
            switch (connectionState)
            {
                case ConnectionState.Undef:
                case ConnectionState.NoConnection:
                case ConnectionState.ConnectionExistsButNoWire:
                case ConnectionState.NotConnected:
                    value = false;
                    break;

                default:
                    break;
            }
            return value;
        }
    }
}
