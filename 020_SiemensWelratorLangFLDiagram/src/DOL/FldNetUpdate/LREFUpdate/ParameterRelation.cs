using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface;

#region Keywords
// {L10N}
#endregion



namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    /// <summary>
    ///     The parameter relation holds information for updating a parameter.
    /// </summary>
    internal class ParameterRelation
    {
        /// <summary>
        ///     The index to the powerline.
        /// </summary>
        private int m_PowerlineIndex = -1;
        /// <summary>
        ///     The old connection
        /// </summary>
        private IFLDNetUpdatePartConnection m_OldConnection;

        /// <summary>
        /// The old and new parameter data are held separately so the update can compare the
        /// parameter before and after the change.
        /// </summary>
        private ILibraryParameterInfo m_OldLibraryParameterInfo;
        private ILibraryParameterInfo m_NewLibraryParameterInfo;
        /// <summary>
        /// The boolean properties are all stored as bits in this one field, so a new flag needs its
        /// own bit in UpdateInfoFlags or it will change the other flags.
        /// </summary>
        private UpdateInfoFlags m_UpdateInfoFlags;
        /// <summary>
        ///     The affected parameter information.
        /// </summary>
        private AffectedParameterInfo m_AffectedParameterInfo;

        /// <summary>
        ///     Constructor of the parameter relation.
        /// </summary>
        /// <param name="oldConnection"> The connection of the instruction. </param>
        /// <param name="oldLibraryParameterInfo"> The information for the old parameter. </param>
        /// <param name="newLibraryParameterInfo"> The information for the new parameter. </param>
        /// <param name="updateInformationFlowInWire">If the information-flow should also be display over the wire</param>
        /// <param name="removeSingleContact">The contact of the insturction should be removed</param>
        /// <param name="removeSingleCoil">The coil of the insturction should be removed</param>
        /// <param name="affectedParameterInfo">The affected parameter information.</param>
        /// <param name="insertSingleContact">The contact of the insturction should be added</param>
        /// <param name="insertSingleCoil">The coil of the insturction should be added</param>
        /// <param name="powerlineIndex">The index to the powerline</param>
        public ParameterRelation(IFLDNetUpdatePartConnection oldConnection, ILibraryParameterInfo oldLibraryParameterInfo, ILibraryParameterInfo newLibraryParameterInfo, bool updateInformationFlowInWire = false, bool removeSingleContact = false, bool removeSingleCoil = false, AffectedParameterInfo affectedParameterInfo = null, bool insertSingleContact = false, bool insertSingleCoil = false, int powerlineIndex = -1)
        {
            m_OldConnection = oldConnection;
            m_OldLibraryParameterInfo = oldLibraryParameterInfo;
            m_NewLibraryParameterInfo = newLibraryParameterInfo;
            // These properties write to m_UpdateInfoFlags, which starts at zero, so any flag left
            // false here stays cleared.
            UpdateInformationFlowInWire = updateInformationFlowInWire;
            RemoveSingleContact = removeSingleContact;
            RemoveSingleCoil = removeSingleCoil;
            m_AffectedParameterInfo = affectedParameterInfo;
            InsertSingleContact = insertSingleContact;
            InsertSingleCoil = insertSingleCoil;
            // The default of -1 means no powerline index has been given.
            m_PowerlineIndex = powerlineIndex;
        }

        /// <summary>
        ///     Gets/Sets the connection of the instruction.
        /// </summary>
        public IFLDNetUpdatePartConnection OldConnection
        {
            get
            {
                return m_OldConnection;
            }
            set
            {
                m_OldConnection = value;
            }
        }

        /// <summary>
        ///     Gets/Sets the information for the old parameter.
        /// </summary>
        public ILibraryParameterInfo OldLibraryParameterInfo
        {
            get
            {
                return m_OldLibraryParameterInfo;
            }
            set
            {
                m_OldLibraryParameterInfo = value;
            }
        }

        /// <summary>
        ///     Gets/Sets the information for the new parameter.
        /// </summary>
        public ILibraryParameterInfo NewLibraryParameterInfo
        {
            get
            {
                return m_NewLibraryParameterInfo;
            }
            set
            {
                m_NewLibraryParameterInfo = value;
            }
        }

        /// <summary>
        ///     Gets/Sets the flag of inforamtion flow update
        /// </summary>
        public bool UpdateInformationFlowInWire
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.UpdateInformationFlowInWire);
            }
            set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.UpdateInformationFlowInWire, value);
            }
        }

        /// <summary>
        ///     Gets/Sets the flag of RemoveSingleContact.
        /// </summary>
        public bool RemoveSingleContact
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.RemoveSingleContact);
            }
            set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.RemoveSingleContact, value);
            }
        }

        /// <summary>
        ///     Gets/Sets the flag of RemoveSingleCoil.
        /// </summary>
        public bool RemoveSingleCoil
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.RemoveSingleCoil);
            }
            set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.RemoveSingleCoil, value);
            }
        }

        /// <summary>
        ///     Gets/Sets the affected parameter information.
        /// </summary>
        public AffectedParameterInfo AffectedParameterInfo
        {
            get
            {
                return m_AffectedParameterInfo;
            }
            set
            {
                m_AffectedParameterInfo = value;
            }
        }

        /// <summary>
        ///     Gets/Sets the flag of InsertSingleContact.
        /// </summary>
        public bool InsertSingleContact
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.InsertSingleContact);
            }
            set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.InsertSingleContact, value);
            }
        }

        /// <summary>
        ///     Gets/Sets the flag of InsertSingleCoil.
        /// </summary>
        public bool InsertSingleCoil
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.InsertSingleCoil);
            }
            set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.InsertSingleCoil, value);
            }
        }

        /// <summary>
        /// Gets/Sets the index to the powerline
        /// </summary>
        public int PowerlineIndex
        {
            get
            {
                return m_PowerlineIndex;
            }
            set
            {
                m_PowerlineIndex = value;
            }
        }
        /// <summary>
        /// Gets/Sets the flag of AddToPowerline.
        /// </summary>
        public bool AddToPowerline
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.AddToPowerline);
            }
            set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.AddToPowerline, value);
            }
        }
        /// <summary>
        ///     Gets/Sets the flag of AddShortWireAndReference.
        /// </summary>
        public bool AddShortWireAndReference
        {
            get
            {

                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.AddShortWireAndReference);
            }
            set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.AddShortWireAndReference, value);
            }
        }
    }

    /// <summary>
    /// Rebuilds the pin connections of a library call and reads and writes bits in UpdateInfoFlags.
    /// </summary>
    internal static class UpdateElementHelper
    {
        /// <summary>
        ///     Updates the connections for consistency reason.
        /// </summary>
        /// <param name = "polymorphicPart"> The instruction part. </param>
        /// <returns> An UpdateParameterReturnState.</returns>
        public static UpdateParameterReturnState DoUpdateConnectionsForConsistencyReason(this DOL.DOLPrivate.FLDInterface.IFLDInstructionPart polymorphicPart)
        {
            UpdateParameterReturnState updateParameterReturnState = new UpdateParameterReturnState();

            // Only LREF gates keep a pin list mapped by XMLKey, so the rebuild is done only for
            // them.
            if (polymorphicPart.Gate is DOLPrivate.GateInterface.IFLDLREFGate)
            {
                // NetChanged is reported as soon as the gate is an LREF gate, even if no wire is
                // moved; for any other gate the returned state is left as constructed.
                updateParameterReturnState.NetChanged = true;

                // SequenceOrCall is run before the first SavePinList, so the saved pins match the
                // part's current form.
                polymorphicPart.SequenceOrCall();

                ((DOLPrivate.GateInterface.IFLDLREFGate)polymorphicPart.Gate).SavePinList(polymorphicPart.Connections);

                // The old connections are copied to a list before the clear below, because after
                // Clear they can no longer be reached through the part's own collection.
                System.Collections.Generic.IList<DOLPrivate.FLDInterface.IFLDPartConnection> oldConnections = polymorphicPart.Connections.Values.ToList();
                // Each XMLKey is saved now while the old connection still belongs to the part, so
                // the new pin can be looked up by this key after the pins are rebuilt.
                System.Collections.Generic.IDictionary<DOLPrivate.FLDInterface.IFLDPartConnection, string> oldConnectionXMLKeys = new System.Collections.Generic.Dictionary<DOLPrivate.FLDInterface.IFLDPartConnection, string>();

                foreach (DOLPrivate.FLDInterface.IFLDPartConnection oldConnection in oldConnections)
                {
                    oldConnectionXMLKeys.Add(oldConnection, oldConnection.XMLKey);
                }

                // clear the connections
                polymorphicPart.Connections.Clear();

                // expand the parameters to pins
                polymorphicPart.ExpandParametersToPins();

                foreach (DOLPrivate.FLDInterface.IFLDPartConnection oldConnection in oldConnections)
                {
                    // Only wired connections need moving; an unwired old connection is dropped,
                    // and its pin exists again only if expansion recreated it.
                    if (oldConnection.Wire != null)
                    {
                        DOLPrivate.FLDInterface.IFLDWire wire = oldConnection.Wire;
                        string oldXMLKey = oldConnectionXMLKeys[oldConnection];

                        // Get the pin of old connection
                        DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId connectionPinIdOut = ((DOLPrivate.GateInterface.IFLDLREFGate)polymorphicPart.Gate).GetLREFCallPinID(oldXMLKey);

                        DOLPrivate.FLDInterface.IFLDPartConnection connectionOut;
                        // ExpandParametersToPins may already have created a connection for this
                        // pin; it is reused then, and a new one is made only when none exists.
                        if (!polymorphicPart.AccessHelper.TryGetConnection(connectionPinIdOut, out connectionOut))
                        {
                            // No such connection, add a new one
                            connectionOut = new DOL.NetElement.Connection(oldConnection.UId, oldConnection.Pin, polymorphicPart);

                            // The old position in the copied list is reused, so a connection that
                            // expansion did not recreate goes back where it was among the pins.
                            int index = oldConnections.IndexOf(oldConnection);
                            polymorphicPart.Connections.Insert(connectionOut, index);
                        }

                        // The negation belongs to the pin and not to the wire, so it is copied
                        // from the old connection or the new pin would lose it.
                        connectionOut.Negated = oldConnection.Negated;

                        // The position is read before the old connection leaves the wire, so the
                        // new connection takes the same slot and the wire keeps its connection
                        // order.
                        int connectionIndex = wire.Connections.IndexOf(oldConnection);
                        wire.WireBuilder.AddConnection(connectionOut, BuilderHelper.ElementAddMode.Insert, connectionIndex);
                        // Removal comes after insertion, so the wire never holds fewer connections
                        // than it had while it is moved onto the new pin.
                        wire.WireBuilder.Remove(oldConnection);
                    }
                }


                // Pin list should be updated if the pins are added or removed in the new instruction.
                ((DOLPrivate.GateInterface.IFLDLREFGate)polymorphicPart.Gate).SavePinList(polymorphicPart.Connections);
            }

            return updateParameterReturnState;
        }

        /// <summary>
        ///     Sets the flag.
        /// </summary>
        public static void SetFlag(ref UpdateInfoFlags updateInfoFlags, UpdateInfoFlags flag)
        {
            updateInfoFlags |= flag;
        }

        /// <summary>
        ///     Sets the flag state
        /// </summary>
        public static void SetFlagState(ref UpdateInfoFlags updateInfoFlags, UpdateInfoFlags flag, bool value)
        {
            // A true value sets the bits and a false value clears them, so one property can both
            // set and reset its bit.
            if (value)
            {
                SetFlag(ref updateInfoFlags, flag);
                return;
            }

            ClearFlag(ref updateInfoFlags, flag);
        }

        /// <summary>
        ///     Returns true if the the flag is set.
        /// </summary>
        public static bool IsFlagSet(this UpdateInfoFlags updateInfoFlags, UpdateInfoFlags flag)
        {
            // Every bit of flag must be set, so a flag of several bits is true only when all of
            // them are on, and a zero flag is always true.
            return (updateInfoFlags & flag) == flag;
        }

        /// <summary>
        ///     Clears the flag.
        /// </summary>
        public static void ClearFlag(ref UpdateInfoFlags updateInfoFlags, UpdateInfoFlags flag)
        {
            // Clears only the bits in flag and leaves every other bit unchanged.
            updateInfoFlags &= ~flag;
        }
    }
}
