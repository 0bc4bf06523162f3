namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper
{
    #region Using declarations
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionWiringInfo;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
    using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
    #endregion        
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;

    /// <summary>
    /// Wraps one wire and exposes its connection list to several consumers; the wire is fixed at
    /// construction and never replaced.
    /// </summary>
    internal class WireAccessHelper :
        VELVOTROMigrationWireAccessHelper,
        IFLDNetUpdateWireAccessHelper,
        IFLDWireAccessHelper
    {
        private IFLDWire m_Wire;

        internal WireAccessHelper(IFLDWire wire)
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

        private IFLDList<IFLDWireConnection> Connections
        {
            get { return Wire.Connections; }
        }

        /// <summary>
        /// Returns the number of wire connections of the specified wire
        /// </summary>
        public int ConnectionCount
        {
            get 
            {
                // A wire may have no connection list at all; it then counts as zero connections,
                // which the wiring state check reports as Error.
                if (Connections != null)
                {
                    return Connections.Count;
                }

                return 0;
            }
        }
   
        /// <summary>
        /// Returns all connections of a specific part.
        /// </summary>
        /// <param name="part">
        ///  the IFLDPart with the specified part connections.
        /// </param>
        public IEnumerable<IFLDPartConnection> GetConnection(IFLDPart part)
        {
            IFLDPart partToFind = part;

            // Like the other enumerators this one yields nothing for a missing connection
            // list, and it matches parts by UId rather than by reference, so separate objects for
            // the same part both match.
            foreach (IFLDWireConnection connection in GetConnections())
            {
                if ((connection is IFLDPartConnection))
                {
                    if (((IFLDPartConnection)connection).Part.UId == partToFind.UId)
                    {
                        yield return ((IFLDPartConnection)connection);
                    }
                }
            }
        }

        /// <summary>
        /// Returns all connections of the wire
        /// </summary>
        public IEnumerable<IFLDWireConnection> GetConnections()
        {
            // Returns the live list, not a copy, so later changes to the wire show up in the
            // result.
            if (Connections != null)
            {
                return Connections;
            }
            return Enumerable.Empty<IFLDWireConnection>();
        }

        /// <summary>
        /// Returns all part connections of the wire
        /// </summary>
        public IEnumerable<IFLDPartConnection> GetPartConnections()
        {
            if (Connections != null)
            {
                foreach (IFLDWireConnection connection in Connections)
                {
                    if ((connection is IFLDPartConnection))
                    {
                        yield return ((IFLDPartConnection)connection);
                    }
                }
            }
        }

        /// <summary>
        /// Returns all reference connections of the wire
        /// </summary>
        public IEnumerable<IFLDReference> GetReferences()
        {
            if (Connections != null)
            {
                foreach (IFLDWireConnection connection in Connections)
                {
                    if ((connection is IFLDReference))
                    {
                        yield return ((IFLDReference)connection);
                    }
                }
            }
        }
        #region VELVOTROMigrationWireAccessHelper explicit implementation

        /// <summary>
        /// Gets the VELVOTROMigrationWireConnection
        /// </summary>
        IEnumerable<VELVOTROMigrationWireConnection> VELVOTROMigrationWireAccessHelper.Connections
        {
            get
            {                
                // Each connection is cast when enumerated, so an element that does not implement
                // the migration interface throws only when reached.
                foreach (IFLDWireConnection wireConnection in GetConnections())
                {
                    yield return (VELVOTROMigrationWireConnection)wireConnection;
                }                
            }
        }
        
        /// <summary>
        /// Returns all reference connections of the wire
        /// </summary>
        IEnumerable<VELVOTROMigrationReference> VELVOTROMigrationWireAccessHelper.GetReferenceConnections()
        {
            foreach (IFLDReference reference in GetReferences())
            {
                yield return (VELVOTROMigrationReference)reference;
            }
        }
        #endregion VELVOTROMigrationWireAccessHelper explicit implementation

        #region IFLDNetUpdateWireAccessHelper Members
        /// <summary>
        /// Returns the current index of the connection.
        /// </summary>
        /// <param name="connection">
        /// the FLD net update  wire connection object
        /// </param>
        public int IndexOf(IFLDNetUpdateWireConnection connection)
        {
            // Returns -1 when the connection is not on this wire; the position matters because
            // index 0 marks the driving end of the wire.
            return Connections.IndexOf((IFLDWireConnection)connection);
        } 

        /// <summary>
        /// Returns all reference connections of the wire
        /// </summary>
        IEnumerable<IFLDNetUpdateReference> IFLDNetUpdateWireAccessHelper.GetReferences()
        {
            foreach (IFLDReference reference in GetReferences())
            {
                yield return (IFLDNetUpdateReference)reference;
            }
        }

        /// <summary>
        /// Get FLDNetUpdateConnection at specific index 
        /// </summary>
        public IFLDNetUpdateWireConnection GetConnection(int index)
        {
            // Throws for an index outside the list, and the cast throws if that element lacks the
            // net update interface.
            return (IFLDNetUpdateWireConnection)Connections[index];
        }
        #endregion IFLDNetUpdateWireAccessHelper Members
    }
}
