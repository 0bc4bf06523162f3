using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using IdentManagerInstruction = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
    /// <summary>
    /// Used to update the displayed EN and ENO of an EN/ENO-enabled FLD instruction.
    /// </summary>
    internal class EnEnoDisplayUpdateInfo
    {
        private IFLDNetUpdateInstructionPart m_PolymorphicPart;
        private UpdateLREFVersionData m_UpdateLREFVersionData;
        private PLInterface.ILibraryParameterInfo m_LibraryParameterInfoLineIn;
        private PLInterface.ILibraryParameterInfo m_LibraryParameterInfoLineOut;
        private bool m_EnPolymorphicPartAttributeExpected;
        private bool m_EnoPolymorphicPartAttributeExpected;
    
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="polymorphicPart">the polymorphic part to update</param>
        /// <param name="updateLREFVersionData">the data collection for the update</param>
        /// <exception cref="ArgumentNullException">thrown if polymorphicPart or updateLREFVersionData are null</exception>
        internal EnEnoDisplayUpdateInfo(IFLDNetUpdateInstructionPart polymorphicPart, UpdateLREFVersionData updateLREFVersionData)
        {
            if (polymorphicPart == null)
            {
                throw new ArgumentNullException("polymorphicPart");
            }
            if (updateLREFVersionData == null)
            {
                throw new ArgumentNullException("updateLREFVersionData");
            }

            m_PolymorphicPart = polymorphicPart;
            m_UpdateLREFVersionData = updateLREFVersionData;

            // The part is compared by reference with the new part, and that picks which set of
            // line parameter infos this instance uses. Any part that is not the new one is treated
            // as old here, including a part that matches neither.
            if (this.CheckRunsOnNewPolymorphicPart)
            {
                m_LibraryParameterInfoLineIn = updateLREFVersionData.NewLineInParamInfo;
                m_LibraryParameterInfoLineOut = updateLREFVersionData.NewLineOutParamInfo;
            }
            else
            {
                m_LibraryParameterInfoLineIn = updateLREFVersionData.OldLineInParamInfo;
                m_LibraryParameterInfoLineOut = updateLREFVersionData.OldLineOutParamInfo;
            }
        }

        private IFLDNetUpdateInstructionPart PolymorphicPart
        {
            get { return m_PolymorphicPart; }
        }

        private UpdateLREFVersionData UpdateLREFVersionData
        {
            get { return m_UpdateLREFVersionData; }
        }

        /// <summary>
        /// the ILibraryParameterInfo for the library parameter that owns the line IN connection used for EN display or null if EN/ENO is not supported for the instruction
        /// </summary>
        internal PLInterface.ILibraryParameterInfo LibraryParameterInfoLineIn
        {
            get { return m_LibraryParameterInfoLineIn; }
        }

        /// <summary>
        /// the ILibraryParameterInfo for the library parameter that owns the line OUT connection used for ENO display or null if EN/ENO is not supported for the instruction
        /// </summary>
        internal PLInterface.ILibraryParameterInfo LibraryParameterInfoLineOut
        {
            get { return m_LibraryParameterInfoLineOut; }
        }

        internal bool CheckRunsOnNewPolymorphicPart
        {
            // Reference identity decides old versus new, so the same part object must be passed in
            // that UpdateLREFVersionData holds. An equal copy would be taken for the old side.
            get { return object.ReferenceEquals(this.PolymorphicPart, this.UpdateLREFVersionData.NewPolymorphicPart); }
        }

        /// <summary>
        /// Gets the EN display state of the instruction.
        /// </summary>
        internal bool? EnInstruction
        {
            get
            {
                return this.GetEnEnoDisplayedFromInstruction();
            }
        }

        /// <summary>
        /// Gets the ENO display state of the instruction.
        /// </summary>
        internal bool? EnoInstruction
        {
            get
            {
                return this.GetEnEnoDisplayedFromInstruction();
            }
        }

        /// <summary>
        /// Gets or sets the current EN attribute state of the old or new polymorphic part.
        /// </summary>
        internal bool EnPolymorphicPartAttribute
        {
            get
            {
                // A null EN attribute reads as false, so "unset" and "off" cannot be told apart
                // here.
                return this.PolymorphicPart.EN.GetValueOrDefault();
            }
            set
            {
                this.PolymorphicPart.EN = value;
            }
        }

        /// <summary>
        /// Gets or sets the current ENO attribute state of the old or new polymorphic part.
        /// </summary>
        internal bool EnoPolymorphicPartAttribute
        {
            get
            {
                // A null ENO attribute reads as false, so "unset" and "off" cannot be told apart
                // here.
                return this.PolymorphicPart.ENO.GetValueOrDefault();
            }
            set
            {
                this.PolymorphicPart.ENO = value;
            }
        }

        /// <summary>
        /// the updated EN attribute state that shall be set at the new polymorphic part in the end
        /// </summary>
        internal bool EnPolymorphicPartAttributeExpected
        {
            get
            {
                return m_EnPolymorphicPartAttributeExpected;
            }
            // The expected value is only stored here and is not written to the part. Applying it
            // to the new part is left to the caller.
            set
            {
                m_EnPolymorphicPartAttributeExpected = value;
            }
        }

        /// <summary>
        /// the updated ENO attribute state that shall be set at the new polymorphic part in the end
        /// </summary>
        internal bool EnoPolymorphicPartAttributeExpected
        {
            get
            {
                return m_EnoPolymorphicPartAttributeExpected;
            }
            set
            {
                m_EnoPolymorphicPartAttributeExpected = value;
            }
        }

        /// <summary>
        /// the connection of the library parameter that holds the line IN connection used for the EN display
        /// </summary>
        internal IFLDNetUpdatePartConnection ConnectionParameterLineIn
        {
            get
            {
                IFLDNetUpdateInstructionPart polymorphicPart = this.PolymorphicPart;
                IFLDNetUpdatePartConnection connectionParameterLineIn = null;
                // The part is never null after construction, so this only guards against later
                // changes. A null line IN parameter info still yields null.
                if (polymorphicPart != null)
                {
                    connectionParameterLineIn = GetConnectionFromLibraryParameterInfo(this.LibraryParameterInfoLineIn, this.PolymorphicPart);
                }

                return connectionParameterLineIn;
            }
        }

        /// <summary>
        /// the connection of the library parameter that holds the line OUT connection used for the ENO display
        /// </summary>
        internal IFLDNetUpdatePartConnection ConnectionParameterLineOut
        {
            get
            {
                IFLDNetUpdateInstructionPart polymorphicPart = this.PolymorphicPart;
                IFLDNetUpdatePartConnection connectionParameterLineOut = null;
                if (polymorphicPart != null)
                {
                    connectionParameterLineOut = GetConnectionFromLibraryParameterInfo(this.LibraryParameterInfoLineOut, this.PolymorphicPart);
                }

                return connectionParameterLineOut;
            }
        }

        /// <summary>
        /// the potentially new EN connection in the polymorphic part
        /// </summary>
        internal IFLDNetUpdatePartConnection ConnectionEN
        {
            get
            {
                IFLDNetUpdateInstructionPart polymorphicPart = this.PolymorphicPart;
                IFLDNetUpdatePartConnection connection = null;

                if (polymorphicPart != null)
                {
                    polymorphicPart.AccessHelper.TryGetConnection(PinNames.Connection_EN, out connection);
                }
                return connection;
            }
        }

        /// <summary>
        /// the potentially new ENO connection in the polymorphic part
        /// </summary>
        internal IFLDNetUpdatePartConnection ConnectionENO
        {
            get
            {
                IFLDNetUpdateInstructionPart polymorphicPart = this.PolymorphicPart;
                IFLDNetUpdatePartConnection connection = null;

                if (polymorphicPart != null)
                {
                    polymorphicPart.AccessHelper.TryGetConnection(PinNames.Connection_ENO, out connection);
                }
                return connection;
            }
        }

        /// <summary>
        /// the original EN connection in the old polymorphic part
        /// </summary>
        internal IFLDNetUpdatePartConnection OldConnectionEN
        {
            get
            {
                // Always reads from the old part, whichever part this instance runs on.
                IFLDNetUpdateInstructionPart polymorphicPart = m_UpdateLREFVersionData.OldPolymorphicPart;
                IFLDNetUpdatePartConnection connection = null;

                if (polymorphicPart != null)
                {
                    polymorphicPart.AccessHelper.TryGetConnection(PinNames.Connection_EN, out connection);
                }
                return connection;
            }
        }

        /// <summary>
        /// the original ENO connection in the old polymorphic part
        /// </summary>
        internal IFLDNetUpdatePartConnection OldConnectionENO
        {
            get
            {
                var polymorphicPart = m_UpdateLREFVersionData.OldPolymorphicPart;
                IFLDNetUpdatePartConnection connection = null;

                if (polymorphicPart != null)
                {
                    polymorphicPart.AccessHelper.TryGetConnection(PinNames.Connection_ENO, out connection);
                }
                return connection;
            }
        }

        /// <summary>
        /// the original connection of the library parameter that holds the line IN connection used for the EN display in the old polymorphic part
        /// </summary>
        internal IFLDNetUpdatePartConnection OldConnectionParameterLineIn
        {
            get
            {
                IFLDNetUpdateInstructionPart polymorphicPart = m_UpdateLREFVersionData.OldPolymorphicPart;
                IFLDNetUpdatePartConnection connection = null;

                if (polymorphicPart != null)
                {
                    // Uses the old line parameter infos directly, not the ones picked in the
                    // constructor, so the result is the same whichever part this instance runs on.
                    connection = GetConnectionFromLibraryParameterInfo(m_UpdateLREFVersionData.OldLineInParamInfo, m_UpdateLREFVersionData.OldPolymorphicPart);
                }

                return connection;
            }
        }

        /// <summary>
        /// the original connection of the library parameter that holds the line OUT connection used for the ENO display in the old polymorphic part
        /// </summary>
        internal IFLDNetUpdatePartConnection OldConnectionParameterLineOut
        {
            get
            {
                IFLDNetUpdateInstructionPart polymorphicPart = m_UpdateLREFVersionData.OldPolymorphicPart;
                IFLDNetUpdatePartConnection connection = null;

                if (polymorphicPart != null)
                {
                    connection = GetConnectionFromLibraryParameterInfo(m_UpdateLREFVersionData.OldLineOutParamInfo, m_UpdateLREFVersionData.OldPolymorphicPart);
                }

                return connection;
            }
        }

        /// <summary>
        /// the connection state of the connection of EN resp. of the potential EN connection if the connection not exists
        /// </summary>
        internal CREFAndLREFUpdate.ConnectionState ConnectionStateEn
        {
            get
            {
                return GetConnectionState(EnEnoDisplayUpdateConnectionToProcess.EnConnection);
            }
        }

        /// <summary>
        /// the connection state of the connection of ENO resp. of the potential ENO connection if the connection not exists
        /// </summary>
        internal CREFAndLREFUpdate.ConnectionState ConnectionStateEno
        {
            get
            {
                return GetConnectionState(EnEnoDisplayUpdateConnectionToProcess.EnoConnection);
            }
        }

        /// <summary>
        /// the connection state of the library parameter connection that holds the line OUT connection used for the ENO display
        /// </summary>
        internal CREFAndLREFUpdate.ConnectionState ConnectionStateParameterLineOut
        {
            get
            {
                return GetConnectionState(EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection);
            }
        }

        /// <summary>
        /// the connection state of the library parameter connection that holds the line IN connection used for the EN display
        /// </summary>
        internal CREFAndLREFUpdate.ConnectionState ConnectionStateParameterLineIn
        {
            get
            {
                return GetConnectionState(EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection);
            }
        }

        /// <summary>
        /// Maps a missing connection to NoConnection, so a caller never has to tell "pin absent"
        /// apart from "pin present but unconnected". An instruction without EN/ENO support
        /// therefore reads as NoConnection for all four states.
        /// </summary>
        private CREFAndLREFUpdate.ConnectionState GetConnectionState(EnEnoDisplayUpdateConnectionToProcess connectionToProcess)
        {
            IFLDNetUpdatePartConnection connection = this.GetConnectionToProcess(connectionToProcess);
            if (connection != null)
            {
                return connection.GetConnectionState();
            }
            return CREFAndLREFUpdate.ConnectionState.NoConnection;
        }

        private IFLDNetUpdatePartConnection GetConnectionToProcess(EnEnoDisplayUpdateConnectionToProcess connectionToProcess)
        {
            IFLDNetUpdatePartConnection connection = null;
            // On the old part the state comes from the old part's own connections. Otherwise it
            // comes from the old side as well: the old EN/ENO pins, or the old connection recorded
            // for the new line IN/OUT parameter. The new part's states therefore describe what is
            // being carried over, not what the new part holds right now.
            if (object.ReferenceEquals(PolymorphicPart, m_UpdateLREFVersionData.OldPolymorphicPart))
            {
                switch (connectionToProcess)
                {
                    case EnEnoDisplayUpdateConnectionToProcess.EnConnection:
                        {
                            connection = ConnectionEN;
                            break;
                        }
                    case EnEnoDisplayUpdateConnectionToProcess.EnoConnection:
                        {
                            connection = ConnectionENO;
                            break;
                        }
                    case EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection:
                        {
                            connection = ConnectionParameterLineIn;
                            break;
                        }
                    case EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection:
                        {
                            connection = ConnectionParameterLineOut;
                            break;
                        }
                }
            }
            else
            {
                IFLDNetUpdateInstructionPart oldPolymorphicPart = m_UpdateLREFVersionData.OldPolymorphicPart;

                // For EN and ENO the pin names are the same in both versions, so the old pin is
                // found by name. Parameters may be renamed or remapped, so they go through the
                // update infos instead.
                if ((connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.EnConnection) || (connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.EnoConnection))
                {
                    if (oldPolymorphicPart != null)
                    {
                       oldPolymorphicPart.AccessHelper.TryGetConnection(
                           connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.EnConnection ? PinNames.Connection_EN : PinNames.Connection_ENO,
                           out connection);
                    }
                }
                else if (
                    (connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection) ||
                    (connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection))
                {
                    // The lookup key is the new parameter info, even though the result is an old
                    // connection. The new-connection update infos are keyed by new parameter info
                    // and hold the old connection mapped onto it. If the new version has no line
                    // IN/OUT parameter, the key is null and the state falls back to NoConnection.
                    PLInterface.ILibraryParameterInfo foundOldLibraryParameterInfo =
                        connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection ? 
                        m_UpdateLREFVersionData.NewLineInParamInfo : 
                        m_UpdateLREFVersionData.NewLineOutParamInfo;

                    // Passing null asks for the whole dictionary, with no filter on a single
                    // connection. A parameter that has no registered update info yields no
                    // connection.
                    IDictionary<PLInterface.ILibraryParameterInfo, NewConnectionUpdateInfo> newConnectionUpdateInfos = m_UpdateLREFVersionData.GetNewConnectionUpdateInfos(null);
                    NewConnectionUpdateInfo foundNewConnectionUpdateInfo;

                    if ((foundOldLibraryParameterInfo != null) &&
                        newConnectionUpdateInfos.TryGetValue(foundOldLibraryParameterInfo, out foundNewConnectionUpdateInfo) &&
                        (foundNewConnectionUpdateInfo != null))
                    {
                        connection = foundNewConnectionUpdateInfo.OldConnection;
                    }
                }
            }

            return connection;
        }

        /// <summary>
        /// Finds the connection whose name resolves, through the old or new parameter table, to
        /// exactly this parameter info object. The match is by reference, so the info must come
        /// from the same table the name lookup uses. If none matches, or either argument is null,
        /// the result is null. When several names resolve to the same info, the first connection in
        /// enumeration order wins.
        /// </summary>
        private IFLDNetUpdatePartConnection GetConnectionFromLibraryParameterInfo(PLInterface.ILibraryParameterInfo lineOutParamInfo, IFLDNetUpdateInstructionPart polymorphicPart)
        {
            IFLDNetUpdatePartConnection connection = null;
            if ((lineOutParamInfo != null) && (polymorphicPart != null))
            {
                foreach (IFLDNetUpdatePartConnection connectionToCheck in polymorphicPart.AccessHelper.GetConnections())
                {
                    // The name search also falls back to case-insensitive matching. Connection
                    // names that differ from the parameter name only in case are still found.
                    if (object.ReferenceEquals(GetLibraryParameterInfoByName(polymorphicPart, connectionToCheck.Name, true), lineOutParamInfo))
                    {
                        connection = connectionToCheck;
                        break;
                    }
                }
            }

            return connection;
        }

        private PLInterface.ILibraryParameterInfo GetLibraryParameterInfoByName(IFLDNetUpdateInstructionPart polymorphicPart, string parameterName, bool searchCaseInsensitiveToo)
        {
            PLInterface.ILibraryParameterInfo foundLibraryParameterInfo;
            // Any part other than the old part is resolved against the new parameter table.
            if (object.ReferenceEquals(m_UpdateLREFVersionData.OldPolymorphicPart, polymorphicPart))
            {
                foundLibraryParameterInfo = m_UpdateLREFVersionData.GetOldLibraryParameterInfoByName(parameterName, searchCaseInsensitiveToo);
            }
            else
            {
                foundLibraryParameterInfo = m_UpdateLREFVersionData.GetNewLibraryParameterInfoByName(parameterName, searchCaseInsensitiveToo);
            }
            return foundLibraryParameterInfo;
        }

        /// <summary>
        /// Returns the EN or ENO display state of the instruction.
        /// </summary>
        /// <returns>return true/false if EN/ENO is available for the instruction, otherwise null</returns>
        private bool? GetEnEnoDisplayedFromInstruction()
        {
            bool? enEnoDisplayed = null;
            IdentManagerInstruction instruction = this.GetInstruction();
            bool currentEnEno;
            if (instruction != null)
            {
                if (NetElement.InstructionExtension.TryGetEnEno(instruction, out currentEnEno))
                {
                    enEnoDisplayed = currentEnEno;
                }
            }

            return enEnoDisplayed;
        }

        /// <summary>
        /// Returns the instruction that belongs to the old or new polymorphic part this info runs on.
        /// </summary>
        /// <returns>return the relevant PartInstruction or null</returns>
        private IdentManagerInstruction GetInstruction()
        {
            IdentManagerInstruction instruction = null;
            // A part that is neither the old nor the new part gets no instruction. The EN/ENO
            // display state then reads as null.
            if (object.ReferenceEquals(this.UpdateLREFVersionData.OldPolymorphicPart, this.PolymorphicPart))
            {
                instruction = this.UpdateLREFVersionData.OldInstruction;
            }
            else if (object.ReferenceEquals(this.UpdateLREFVersionData.NewPolymorphicPart, this.PolymorphicPart))
            {
                instruction = this.UpdateLREFVersionData.NewInstruction;
            }

            return instruction;
        }

        #region update info

        /// <summary>
        /// Registers the library parameter that holds the line IN or OUT connection for update with the flag that the next single coil shall be removed.
        /// </summary>
        internal void SetRemoveSingleCoilFlag(EnEnoDisplayUpdateConnectionToProcess connectionToProcess)
        {
            // Registering only happens while running on the new part, because the registered
            // parameter infos describe the new version. On the old part the call does nothing, and
            // it does not validate connectionToProcess either.
            if (this.CheckRunsOnNewPolymorphicPart)
            {
                if ((connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection) ||
                   (connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection))
                {
                    // LibraryParameterInfoLineIn/Out may be null when the new version has no
                    // EN/ENO support. In that case null is passed on to the registration.
                    PLInterface.ILibraryParameterInfo libraryParameterInfo =
                        connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection ?
                        this.LibraryParameterInfoLineIn :
                        this.LibraryParameterInfoLineOut;

                    // Only the line IN/OUT parameters can be registered. EN and ENO are pins with
                    // no library parameter, so passing them throws instead of being ignored.
                    this.UpdateLREFVersionData.AddConnectionParameterToUpdate(null, null, libraryParameterInfo, removeSingleCoil: true);
                }
                else
                {
                    throw new System.NotImplementedException(string.Format("unhandled ConnectionToProcess value: {0}", connectionToProcess));
                }
            }
        }

        /// <summary>
        /// Registers the library parameter that holds the line IN or OUT connection for update with the flag that a single contact shall be inserted next to it.
        /// </summary>
        internal void SetInsertSingleContactFlag(EnEnoDisplayUpdateConnectionToProcess connectionToProcess)
        {
            // Same rules as SetRemoveSingleCoilFlag: this is a no-op on the old part, and it
            // throws for EN/ENO on the new part.
            if (this.CheckRunsOnNewPolymorphicPart)
            {
                if ((connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection) ||
                    (connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection))
                {
                    PLInterface.ILibraryParameterInfo libraryParameterInfo =
                        connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection ?
                        this.LibraryParameterInfoLineIn :
                        this.LibraryParameterInfoLineOut;

                    this.UpdateLREFVersionData.AddConnectionParameterToUpdate(null, null, libraryParameterInfo, insertSingleContact: true);
                }
                else
                {
                    throw new System.NotImplementedException(string.Format("unhandled ConnectionToProcess value: {0}", connectionToProcess));
                }
            }
        }

        /// <summary>
        /// Registers the library parameter that holds the line IN or OUT connection for update with the given powerline index.
        /// </summary>
        internal void SetPowerlineIndex(EnEnoDisplayUpdateConnectionToProcess connectionToProcess, int powerlineIndex)
        {
            // Same rules as SetRemoveSingleCoilFlag: this is a no-op on the old part, and it
            // throws for EN/ENO on the new part. The index is passed on unchecked.
            if (this.CheckRunsOnNewPolymorphicPart)
            {
                if ((connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection) ||
                    (connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection))
                {
                    PLInterface.ILibraryParameterInfo libraryParameterInfo =
                        connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection ?
                        this.LibraryParameterInfoLineIn :
                        this.LibraryParameterInfoLineOut;

                    this.UpdateLREFVersionData.AddConnectionParameterToUpdate(null, null, libraryParameterInfo, powerlineIndex: powerlineIndex);
                }
                else
                {
                    throw new System.NotImplementedException(string.Format("unhandled ConnectionToProcess value: {0}", connectionToProcess));
                }
            }
        }

        /// <summary>
        /// Registers the library parameter that holds the line IN or OUT connection for update with the flag that a single coil shall be inserted next to it.
        /// </summary>
        internal void SetInsertSingleCoilFlag(EnEnoDisplayUpdateConnectionToProcess connectionToProcess)
        {
            // Same rules as SetRemoveSingleCoilFlag: this is a no-op on the old part, and it
            // throws for EN/ENO on the new part.
            if (this.CheckRunsOnNewPolymorphicPart)
            {
                if ((connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection) ||
                    (connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection))
                {
                    PLInterface.ILibraryParameterInfo libraryParameterInfo =
                        connectionToProcess == EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection ?
                        this.LibraryParameterInfoLineIn :
                        this.LibraryParameterInfoLineOut;

                    this.UpdateLREFVersionData.AddConnectionParameterToUpdate(null, null, libraryParameterInfo, insertSingleCoil: true);
                }
                else
                {
                    throw new System.NotImplementedException(string.Format("unhandled ConnectionToProcess value: {0}", connectionToProcess));
                }
            }
        }

        /// <summary>
        /// Adds an old connectionNonParameter to UpdateLREFVersionData.ConnectionNonParameterInfoToKeepBeginning.
        /// </summary>
        internal void AddConnectionNonParameterToKeepBeginning(IFLDNetUpdatePartConnection connection, int? powerlineIndex = null, bool? addToPowerline = null, bool? addShortWireAndReference = null)
        {
            // A connection without a UId is skipped silently, as is a null connection. The remove
            // step runs first so that re-adding replaces the earlier entry instead of duplicating
            // it. Later calls for the same connection therefore override the powerline and wire
            // options set before.
            if ((connection != null) && (connection.UId != null))
            {
                m_UpdateLREFVersionData.RemoveConnectionNonParameterToKeepBeginning(connection);
                m_UpdateLREFVersionData.AddConnectionNonParameterToKeepBeginning(connection, powerlineIndex, addToPowerline, addShortWireAndReference);
            }
        }

        /// <summary>
        /// Adds an old connectionNonParameter to UpdateLREFVersionData.ConnectionNonParameterInfoToKeepEnd.
        /// </summary>
        internal void AddConnectionNonParameterToKeepEnd(IFLDNetUpdatePartConnection connection)
        {
            // Same remove-then-add rule as the beginning list: at most one entry per connection,
            // and a null connection or a missing UId is ignored.
            if ((connection != null) && (connection.UId != null))
            {
                m_UpdateLREFVersionData.RemoveConnectionNonParameterToKeepEnd(connection);
                m_UpdateLREFVersionData.AddConnectionNonParameterToKeepEnd(connection);
            }
        }

        /// <summary>
        /// Adds an old connectionParameter to UpdateLREFVersionData.ConnectionParameterInfosToDelete.
        /// </summary>
        internal void AddConnectionParameterToDelete(IFLDNetUpdatePartConnection oldConnection, PLInterface.ILibraryParameterInfo oldLibraryParameterInfo, PLInterface.ILibraryParameterInfo newLibraryParameterInfo, bool removeParameterInfoFromAllOtherLists)
        {
            m_UpdateLREFVersionData.AddConnectionParameterToDelete(oldConnection, oldLibraryParameterInfo, newLibraryParameterInfo, removeParameterInfoFromAllOtherLists);
        }

        #endregion update info
    }
}
