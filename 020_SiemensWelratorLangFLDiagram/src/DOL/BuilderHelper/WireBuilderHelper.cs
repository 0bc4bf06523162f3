using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper
{
    /// <summary>
    /// Helper class to add content to a wire.
    /// </summary>
    internal class WireBuilderHelper : IFLDNetUpdateWireBuilderHelper, IFLDWireBuilderHelper
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; every member below reads the wire
        /// through this field.
        /// </summary>
        private IFLDWire m_Wire;

        /// <summary>
        /// Initializes a new instance of the <see cref="WireBuilderHelper"/> class.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="wire"/> is <c>null</c>.
        /// </exception>
        public WireBuilderHelper(IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            m_Wire = wire;
        }

        private IFLDWire Wire
        {
            get { return m_Wire; }
        }

        #region IFLDWire

        /// <summary>
        /// Live list owned by the wire, so changes made through this property change the wire
        /// itself.
        /// </summary>
        private IFLDList<IFLDWireConnection> Connections
        {
            get { return Wire.Connections; }
        }

        /// <summary>
        /// Read through the wire's access helper rather than Connections.Count; the index checks in
        /// Remove and TryRemove rely on this count.
        /// </summary>
        private int ConnectionCount
        {
            get { return Wire.AccessHelper.ConnectionCount; }
        }

        private IFLDNet Net
        {
            get { return Wire.Net; }
        }

        private IFLDNetBuilderHelper NetBuilder
        {
            get { return Net.NetBuilder; }
        }

        /// <summary>
        /// Adds the open branch.
        /// </summary>
        /// <param name="addMode">The add mode.</param>
        /// <param name="addIndex">Index of the add.</param>
        public bool AddOpenBranch(ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            bool ret = true;

            // Uses the default parameters of AddConnection, so an Insert outside the list's range
            // fails there; ret stays true whatever happens.
            AddConnection(new Connection(PinID.Get(PinNames.OpenConnection)), addMode, addIndex);

            return ret;
        }


        /// <summary>
        /// Adds the connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="addMode">The add mode.</param>
        /// <param name="addIndex">Index of the add.</param>
        public void AddConnection(IFLDWireConnection connection, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // A mode other than Append, Prepend or Insert leaves the list unchanged, yet the
            // connection is still pointed at this wire below.
            switch (addMode)
            {
                case ElementAddMode.Append:
                    Connections.Add(connection);
                    break;

                case ElementAddMode.Prepend:
                    Connections.Insert(0, connection);
                    break;

                case ElementAddMode.Insert:
                    // addIndex is handed on unchecked, so the default -1 with Insert depends on
                    // the list's own range handling.
                    Connections.Insert(addIndex, connection);
                    break;

                /* skip */
            }

            // The back reference is set after the list change, so a failed insert leaves the
            // connection's wire as it was; the check skips the assignment when it already points
            // here.
            if (connection.Wire != Wire)
            {
                connection.Wire = Wire;
            }
        }

        /// <summary>
        /// These explicit members cast to the concrete interfaces, so an argument of any other type
        /// throws InvalidCastException.
        /// </summary>
        void IFLDNetUpdateWireBuilderHelper.Remove(IFLDNetUpdateWireConnection connection)
        {
            Remove((IFLDWireConnection)connection);
        }

        void IFLDNetUpdateWireBuilderHelper.AddConnection(IFLDNetUpdateWireConnection connection, ElementAddMode mode, int index)
        {
            AddConnection((IFLDWireConnection)connection, mode, index);
        }

        void IFLDNetUpdateWireBuilderHelper.MoveElementToIndex(int newIndex, IFLDNetUpdateWireConnection connection)
        {
            Wire.Connections.MoveElementToIndex(newIndex, (IFLDWireConnection)connection);
        }

        void IFLDNetUpdateWireBuilderHelper.UpdateConnection(int index,
            IFLDNetUpdatePart part,
            IFLDPartConnectionInternalUId pid)
        {
            Net.UpdateConnection(Wire, index, (IFLDPart)part, pid);
        }

        void IFLDNetUpdateWireBuilderHelper.Delete()
        {
            // Always deletes the linked comment id and unconnects, matching the defaults of the
            // public Delete.
            Net.NetBuilder.Delete(Wire, true, true);
        }

        /// <summary>
        /// Adds a reference.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="addMode">The add mode.</param>
        /// <param name="addIndex">Index of the add.</param>
        public void AddReference(int uid, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            IFLDReference destinationReference;
            // The uid has to name a reference already in the wire's net; a new reference is never
            // created here.
            if (!Wire.Net.References.TryGetValue(uid, out destinationReference))
            {
                throw new ArgumentException("does not belong to an existing reference", "uid");
            }

            AddConnection(destinationReference, addMode, addIndex);
        }

        /// <summary>
        /// Tries to add a reference.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="addMode">The add mode.</param>
        /// <param name="addIndex">Index of the add.</param>
        public bool TryAddReference(int uid, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            bool ret = false;

            IFLDReference destinationReference;
            if (Wire.Net.References.TryGetValue(uid, out destinationReference))
            {
                // Only Insert is range checked: an index is accepted when 0 <= addIndex < Count,
                // so inserting at Count is refused here though appending would work.
                if ((addMode != ElementAddMode.Insert)
                    || ((addMode == ElementAddMode.Insert) && (addIndex >= 0) && (addIndex < Connections.Count)))
                {
                    AddConnection(destinationReference, addMode, addIndex);
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Adds a collection of connections.
        /// </summary>
        /// <param name="iConnections">The i connections.</param>
        /// <param name="addMode">The add mode.</param>
        /// <param name="addIndex">Index of the add.</param>
        public void Add(IEnumerable<IFLDWireConnection> iConnections, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            if (iConnections != null)
            {
                // Both Prepend and Insert advance the index before each add, so items stay in
                // their given order. Example: Insert with addIndex 2 puts three items at 3, 4 and
                // 5. Prepend starts from the default -1, so items land at 0, 1 and 2.
                int index = (addMode == ElementAddMode.Prepend) ? -1 : addIndex;
                foreach (IFLDWireConnection connection in iConnections)
                {
                    switch (addMode)
                    {
                        case ElementAddMode.Append:
                            // Append ignores addIndex entirely.
                            index = -1;
                            break;

                        case ElementAddMode.Prepend:
                        case ElementAddMode.Insert:
                            index++;
                            break;
                        /* skip */
                    }

                    // A null item inside the sequence throws in AddConnection, leaving the earlier
                    // items added. A null sequence adds nothing and does not throw.
                    AddConnection(connection, (addMode == ElementAddMode.Prepend) ? ElementAddMode.Insert : addMode, index);
                }
            }
        }

        /// <summary>
        /// Removes the connection with the specified index.
        /// </summary>
        /// <param name="connectionIndex">Index of the connection.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the index out of range.</exception>
        /// <exception cref="WireException">Thrown if the connection can not be removed.</exception>
        public void Remove(int connectionIndex)
        {
            // Checked first so that a bad index gives ArgumentOutOfRangeException instead of
            // TryRemove's plain false.
            if ((connectionIndex < 0) || (connectionIndex >= ConnectionCount))
            {
                throw new ArgumentOutOfRangeException("connectionIndex");
            }

            if (!TryRemove(connectionIndex))
            {
                throw new WireException("Connection can not be deleted.");
            }
        }

        /// <summary>
        /// Tries to remove the connection with the specified index.
        /// </summary>
        /// <param name="connectionIndex">Index of the connection.</param>
        /// <returns><c>True</c> if the connection was removed otherwise <c>false</c>.</returns>
        public bool TryRemove(int connectionIndex)
        {
            bool ret = false;

            if ((connectionIndex >= 0)
                && (ConnectionCount > connectionIndex))
            {
                IFLDWireConnection connection = Connections[connectionIndex];

                // Detach the connection.
                connection.Wire = null;
                // Remove connection.
                Connections.Remove(connection);

                // Success is judged by the connection being absent afterwards, not by the result
                // of Remove.
                ret = !Connections.Contains(connection);
            }

            return ret;
        }

        /// <summary>
        /// Tries to remove the specified connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns><c>True</c> if the connection was deleted otherwise <c>false</c>.</returns>
        public bool TryRemove(IFLDWireConnection connection)
        {
            bool ret = false;

            // Null, or a connection that is not on this wire, returns false and changes nothing.
            if ((connection != null)
                && Connections.Contains(connection))
            {
                // Deatach the connection.
                connection.Wire = null;
                // Remove connection.
                Connections.Remove(connection);

                ret = !Connections.Contains(connection);
            }

            return ret;
        }

        /// <summary>
        /// Removes the specified connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="connection"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="WireException">Thrown if the connection can not be removed.</exception>
        public void Remove(IFLDWireConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (!TryRemove(connection))
            {
                throw new WireException("Connection can not be deleted.");
            }
        }

        /// <summary>
        /// Deletes this wire from its FLDNet instance.
        /// </summary>
        /// <param name="deleteLinkedCommentId">if set to <c>true</c> [delete linked comment id].</param>
        /// <param name="unconnect">if set to <c>true</c> [unconnect].</param>
        public void Delete(bool deleteLinkedCommentId = true, bool unconnect = true)
        {
            // Only Net is checked here; TryDelete returns false if Net is null.
            if (Net == null)
            {
                throw new NetException("Wire.Net is null");
            }

            NetBuilder.Delete(Wire, deleteLinkedCommentId, unconnect);
        }

        /// <summary>
        /// Tries to delete this wire from its FLDNet instance.
        /// </summary>
        /// <param name="deleteLinkedCommentId">if set to <c>true</c> [delete linked comment id].</param>
        /// <param name="unconnect">if set to <c>true</c> [unconnect].</param>
        public bool TryDelete(bool deleteLinkedCommentId = true, bool unconnect = true)
        {
            bool ret = false;

            if ((Net != null) && (NetBuilder != null))
            {
                ret = NetBuilder.TryDelete(Wire, deleteLinkedCommentId, unconnect);
            }

            return ret;
        }


        #endregion IFLDWire
    }
}
