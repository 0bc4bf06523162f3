using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension
{
    /// <summary>
    /// Creates a extension class for <see cref="IFLDWire"/>.
    /// </summary>
    internal static class PlusGeneratorWireExtension
    {
        #region Public methods

        /// <summary>
        /// The extension method for easy access.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        /// The <see cref="IPlusGeneratorWireData"/> of the <see cref="IFLDWire"/>.
        /// </returns>
        public static IPlusGeneratorWireData PlusGeneratorWireData(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // ClientData must hold an IPlusGeneratorWireData; any other type throws
            // InvalidCastException on this cast.
            return (IPlusGeneratorWireData)wire.ClientData;
        }

        /// <summary>
        /// The extension method returns if the <see cref="IFLDWire"/> is a tap.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        /// True if the <see cref="IFLDWire"/> is a tap.
        /// </returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1508:Avoid dead conditional code", Justification = "Because the wire owns the reference this method returns for tap-types null.")]
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static bool IsTab(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // A plain wire joins exactly two connections, a source and one sink. Three or more
            // means the wire branches, for example 3 connections gives one source and two
            // branches.
            return wire.Connections.Count > 2;
        }

        /// <summary>
        /// The extension method returns the actual <see cref="TypeClass"/> of the <see cref="IFLDWire"/>.
        /// If no operand exist the method returns the Bool type.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        /// The actual <see cref="TypeClass"/> of the <see cref="IFLDWire"/> or the Bool type
        /// if no operand exist.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static TypeClass GetActualOperandType(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // A wire with no operand carries a logic result, which is why Bool is used as the
            // fallback type.
            return wire.PlusGeneratorWireData().HasOperand ? wire.PlusGeneratorWireData().OpType : TypeClass.Bool;
        }

        /// <summary>
        /// The extension method returns the actual <see cref="RId2"/> of the <see cref="IFLDWire"/>.
        /// If no operand exist the method returns the rid of the Bool type.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        /// The actual <see cref="RId2"/> of the <see cref="IFLDWire"/> or the rid of the Bool type if no operand exist.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static RId2 GetActualOperandRid(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // The Bool fallback must stay in step with GetActualOperandType, so both methods
            // report the same type for a wire without an operand.
            return wire.PlusGeneratorWireData().HasOperand ?
            new RId2(wire.PlusGeneratorWireData().Reference.Operand.Type.Rid) :
            new RId2((uint)TypeSystemUtilities.GetRId(TypeClass.Bool, false));
        }

        /// <summary>
        /// The extension method returns all <see cref="IFLDPart"/> attached to the <see cref="IFLDWire"/>.
        /// The first <see cref="IFLDPart"/> does not appear.
        /// If the <see cref="IFLDWire"/> had no <see cref="IFLDPart"/> or has an operand, the method returns null.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        /// All <see cref="IFLDPart"/> attached to the <see cref="IFLDWire"/>.
        /// Null if the <see cref="IFLDWire"/> had no <see cref="IFLDPart"/> or has an operand.
        /// The first <see cref="IFLDPart"/> never appear.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static IFLDList<IFLDPart> LastParts(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // A wire that carries an operand returns null here, not an empty list, so callers must
            // check for null.
            if (wire.PlusGeneratorWireData().HasOperand)
            {
                return null;
            }

            IFLDList<IFLDPart> connectedParts = TypedVector<IFLDPart>.Create();

            // The loop starts at 1 because connection 0 is the source side of the wire. Any
            // connection that is not a part connection, such as a reference, is skipped.
            for (int i = 1; i < wire.Connections.Count; i++)
            {
                if (wire.Connections[i] is IFLDPartConnection)
                {
                    IFLDPart connectedPart = (wire.Connections[i] as IFLDPartConnection).Part;

                    // A part wired to the same wire on several pins is listed only once, in the
                    // order it is first met.
                    if (!connectedParts.Contains(connectedPart))
                    {
                        connectedParts.Add(connectedPart);
                    }
                }
            }

            // An empty result is turned into null, so callers never receive an empty list.
            return connectedParts.Count > 0 ? connectedParts : null;
        }

        /// <summary>
        /// The extension method returns the first <see cref="IFLDPart"/> attached to the <see cref="IFLDWire"/>.
        /// If the <see cref="IFLDWire"/> had no <see cref="IFLDPart"/> or is result of powerline, the method returns null.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        /// The first <see cref="IFLDPart"/> attached to the <see cref="IFLDWire"/>.
        /// Null if the <see cref="IFLDWire"/> had no <see cref="IFLDPart"/> or is result of powerline.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static IFLDPart FirstPart(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // A powerline wire has no source part, so null is returned before the first connection
            // is read.
            if (wire.Powerline)
            {
                return null;
            }

            // Indexing at 0 assumes the wire has at least one connection; a wire with no
            // connections throws here instead of returning null.
            IFLDWireConnection firstWireConnection = wire.Connections[0];

            if (firstWireConnection == null)
            {
                return null;
            }

            if (!(firstWireConnection is IFLDPartConnection))
            {
                return null;
            }

            return (firstWireConnection as IFLDPartConnection).Part;
        }

        /// <summary>
        /// The extension method sets commutative for fast running <see cref="IFLDWire"/>.
        /// Only the last <see cref="IFLDPartConnection"/> attached to the <see cref="IFLDWire"/> are allowed.
        /// If the <see cref="IFLDWire"/> is a reference, has an operand or is the result of powerline the method has no effect.
        /// </summary>
        /// <param name="wire">The wire.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static void Commutative(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            if (wire.PlusGeneratorWireData().HasOperand)
            {
                return;
            }

            // Return if the wire is a reference or a powerline.
            if (wire.Connections[0] is IFLDReference || wire.Powerline)
            {
                return;
            }

            // The checks above rule out a reference or a powerline at index 0, and the code then
            // treats connection 0 as a part connection. Any other kind of connection makes this
            // null, and the next line throws.
            IFLDPartConnection lastWireConnection = wire.Connections[0] as IFLDPartConnection;
            IFLDPart lastWirePart = lastWireConnection.Part;
            // The part that follows the source in GenerateList is taken as the consumer. If the
            // source is last in the list, this index runs past the end.
            IFLDPart actualPart = wire.Net.GenerateList[wire.Net.GenerateList.IndexOf(lastWirePart) + 1] as IFLDPart;

            // Checks whether the following part is a type with commutative inputs.
            if (actualPart.GateFacade.FamilyFacade.FamilyType == FamilyType.Comparator ||
                actualPart.GateFacade.GateType == GateTypeInternal.Add ||
                actualPart.GateFacade.GateType == GateTypeInternal.Mul ||
                actualPart.GateFacade.GateType == GateTypeInternal.And ||
                actualPart.GateFacade.GateType == GateTypeInternal.Or ||
                actualPart.GateFacade.GateType == GateTypeInternal.Xor)
            {
                // Only the first input pin of actualPart that is fed by this wire gets marked;
                // every path through the loop body ends in a break.
                foreach (IFLDPartConnection connection in actualPart.Connections.Values)
                {
                    // Commutative can only be set for input pins.
                    if (connection.Pin.Dir != PinDirection.Input || connection.Wire == null || !connection.Wire.Equals(wire))
                    {
                        continue;
                    }

                    connection.PlusGeneratorConnectionData().Commutative = true;

                    // When only one wire is attached to the last part
                    IFLDPartConnection firstConnection = lastWireConnection.Part.LastConnection(connection.Pin.Type);

                    // The source side is marked as well only when the wire is a simple one-to-one
                    // wire and its connection is the last one of that pin type on the source part.
                    if (wire.Connections.Count != 2 || firstConnection == null || !firstConnection.Equals(lastWireConnection))
                    {
                        break;
                    }

                    lastWireConnection.PlusGeneratorConnectionData().Commutative = true;
                    break;
                }
            }
            else
            {
                // Sets the commutative only if the second tap is reached. (first tab wire has three connections).
                if (wire.Connections.Count > 2)
                {
                    // In this branch only a branching wire (more than two connections) can mark
                    // actualPart's first connection of the source pin's type, and only when that
                    // connection sits on this same wire.
                    IFLDPartConnection firstConnection = actualPart.FirstConnection(lastWireConnection.Pin.Type);

                    if (firstConnection != null && firstConnection.Wire != null && firstConnection.Wire.Equals(wire))
                    {
                        firstConnection.PlusGeneratorConnectionData().Commutative = true;
                    }
                }
            }
        }

        /// <summary>
        /// The extension method returns the uid of the first <see cref="IFLDReference"/> attached to the <see cref="IFLDWire"/>.
        /// If no reference exist the uid of the <see cref="IFLDWire"/> were returned.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        /// The uid of the first reference attached to the <see cref="IFLDWire"/>.
        /// If no reference exist the uid of the <see cref="IFLDWire"/> were returned.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static int GetReverseLookupUId(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // Uses the access helper's reference list, not Reference in the wire data, so the
            // result may differ from GetReference(partAccessHelper, connection).
            IFLDReference reference = wire.AccessHelper.GetReferences().FirstOrDefault();
            // The fallback is the wire's own uid, unlike GetLanguageElementId, which falls back to
            // the part uid.
            return reference == null ? wire.UId : reference.UId;
        }

        /// <summary>
        /// The extension method returns the first <see cref="IFLDReference"/> of the <see cref="IFLDWire"/>.
        /// If no reference exist the method returns null.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        /// The first reference of the <see cref="IFLDWire"/> or null if no reference exist.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static IFLDReference GetReference(this IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            return wire.AccessHelper.GetReferences().FirstOrDefault();
        }

        /// <summary>
        /// The extension method gets the first attached reference on the passed connection.
        /// If no reference exist the method returns null.
        /// </summary>
        /// <param name="partAccessHelper">The part access helper.</param>
        /// <param name="connection">The lookup connection.</param>
        /// <returns>
        /// The first reference of the passed connection if no reference exist the method returns null.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static IFLDReference GetReference(this IFLDPartAccessHelper partAccessHelper, IFLDPartConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // partAccessHelper is never used here; the lookup goes only through the connection's
            // wire. A connection with no wire throws at this point.
            return connection.Wire.PlusGeneratorWireData().Reference;
        }

        /// <summary>
        /// The extension method gets the first attached reference on the passed <see cref="IFLDPartConnectionInternalUId"/>.
        /// If no reference exist the method returns null.
        /// </summary>
        /// <param name="partAccessHelper">The part access helper.</param>
        /// <param name="pinID">The lookup pin identifier.</param>
        /// <returns>
        /// The first reference of the passed <see cref="IFLDPartConnectionInternalUId"/> if no reference exist the method returns null.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static IFLDReference GetReference(this IFLDPartAccessHelper partAccessHelper, IFLDPartConnectionInternalUId pinID)
        {
            if (partAccessHelper == null)
            {
                throw new ArgumentNullException("partAccessHelper");
            }

            // GetWire must return a wire for pinID, or this throws; use TryGetReference when the
            // pin may be open.
            return partAccessHelper.GetWire(pinID).PlusGeneratorWireData().Reference;
        }

        /// <summary>
        /// The extension method gets the first attached reference on the passed <see cref="PinNames"/>.
        /// If no reference exist the method returns null.
        /// </summary>
        /// <param name="partAccessHelper">The part access helper.</param>
        /// <param name="pinName">Name of the pin.</param>
        /// <returns>The first reference of the passed <see cref="PinNames"/> if no reference exist the method returns null.</returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static IFLDReference GetReference(this IFLDPartAccessHelper partAccessHelper, PinNames pinName)
        {
            return GetReference(partAccessHelper, PinID.Get(pinName));
        }

        /// <summary>
        /// The extension method gets the first attached reference on the passed <see cref="PinNames"/> and pin number.
        /// If no reference exist the method returns null.
        /// </summary>
        /// <param name="partAccessHelper">The part access helper.</param>
        /// <param name="pinName">Name of the pin.</param>
        /// <param name="pinNumber">The pin number.</param>
        /// <returns>
        /// The first reference of the passed <see cref="PinNames"/> if no reference exist the method returns null.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static IFLDReference GetReference(this IFLDPartAccessHelper partAccessHelper, PinNames pinName, int pinNumber)
        {
            return GetReference(partAccessHelper, new NumberedPinID(pinName, pinNumber));
        }

        /// <summary>
        /// The extension method tries to get the first attached reference on the passed <see cref="IFLDPartConnectionInternalUId"/>.
        /// If no reference exist the method returns false.
        /// </summary>
        /// <param name="partAccessHelper">The part access helper.</param>
        /// <param name="pinID">The pin identifier.</param>
        /// <param name="reference">The out reference.</param>
        /// <returns>
        /// True if the reference exist. Otherwise false.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static bool TryGetReference(this IFLDPartAccessHelper partAccessHelper, IFLDPartConnectionInternalUId pinID, out IFLDReference reference)
        {
            if (partAccessHelper == null)
            {
                throw new ArgumentNullException("partAccessHelper");
            }

            bool result = partAccessHelper.TryGetConnection(pinID, out IFLDPartConnection connection);
            // A negated input carries its own NegatedReference, which takes priority over the
            // reference on the wire.
            if (connection?.Negated == true && connection.Pin.Dir == PinDirection.Input)
            {
                // In this branch result still comes from TryGetConnection, and the wire is not
                // looked up.
                reference = connection.NegatedReference;
            }
            else
            {
                // Here the result of TryGetConnection is overwritten, so only the wire lookup
                // decides success.
                result = partAccessHelper.TryGetWire(pinID, out IFLDWire wire);
                reference = wire?.PlusGeneratorWireData().Reference;
            }

            // Success needs both a successful lookup and a non-null reference; reference may still
            // be set even when false is returned.
            return result && reference != null;
        }

        /// <summary>
        /// The extension method tries to get the first attached reference on the passed <see cref="PinNames"/>.
        /// If no reference exist the method returns false.
        /// </summary>
        /// <param name="partAccessHelper">The part access helper.</param>
        /// <param name="pinName">The name of the pin.</param>
        /// <param name="reference">The out reference.</param>
        /// <returns>
        /// True if the reference exist. Otherwise false.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static bool TryGetReference(this IFLDPartAccessHelper partAccessHelper, PinNames pinName, out IFLDReference reference)
        {
            return TryGetReference(partAccessHelper, PinID.Get(pinName), out reference);
        }

        /// <summary>
        /// The extension method tries to get the first attached reference on the passed <see cref="PinNames"/> and pin number.
        /// If no reference exist the method returns false.
        /// </summary>
        /// <param name="partAccessHelper">The part access helper.</param>
        /// <param name="pinName">The name of the pin.</param>
        /// <param name="pinNumber">The pin number.</param>
        /// <param name="reference">The out reference.</param>
        /// <returns>
        /// True if the reference exist. Otherwise false.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static bool TryGetReference(this IFLDPartAccessHelper partAccessHelper, PinNames pinName, int pinNumber, out IFLDReference reference)
        {
            return TryGetReference(partAccessHelper, new NumberedPinID(pinName, pinNumber), out reference);
        }
        #endregion
    }
}
