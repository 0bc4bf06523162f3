using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLExternal.FLDModel;
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper
{
    /// <summary>
    /// Base class for all objects of this module. This class holds all needed information
    /// for one object, like a pointer to the recalcultion net the object belongs to
    /// and identifies the unique key.
    /// </summary>
    internal class DebugInformationElementBase : IDisposable
    {
        #region Constructors
        /// <summary>
        /// The net is not checked for null, and every lookup method below dereferences it.
        /// </summary>
        public DebugInformationElementBase(DebugInformationNetBase debugInformationNet)
        {
            m_DebugInformationNet = debugInformationNet;
        }
        #endregion

        #region Identity

        /// <summary>
        /// The recalculation net which marks the net this object belongs to.
        /// </summary>
        private readonly DebugInformationNetBase m_DebugInformationNet;

        /// <summary>
        /// Gets the recalculation net which marks the net this object belongs to.
        /// </summary>
        public DebugInformationNetBase DebugInformationNet
        {
            get { return m_DebugInformationNet; }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Function which must be called when this wrapper object is registered for
        /// the first time. In this case properties may be set again.
        /// </summary>
        public virtual bool Synchronise()
        {
            return true;
        }

        #region DebugInformationPart

        /// <summary>
        /// Tryies to get a RecalculationPart object which belongs to the current RecalculationNet
        /// This function use the given part identitiy.
        /// </summary>
        public DebugInformationPartBase GetDebugInformationPart(int uid)
        {
            DebugInformationPartBase retVal;
            DebugInformationNet.DebugInformationParts.TryGetValue(uid, out retVal);
            return retVal;
        }

        /// <summary>
        /// Tryies to get a RecalculationPart object which belongs to the current RecalculationNet.
        /// This function use the given fLD part identitiy.
        /// </summary>
        public DebugInformationPartBase GetDebugInformationPart(DOL.DOLPrivate.FLDInterface.IFLDPart part)
        {
            DebugInformationPartBase retVal = null;
            if (part != null)
            {
                retVal = GetDebugInformationPart(part.UId);
            }
            return retVal;
        }

        #endregion

        #region DebugInformationWire

        /// <summary>
        /// Tryies to get a DebugInformationWire object which belongs to the current recalculationNet.
        /// This function use the given IFLDWire identity.
        /// </summary>
        public DebugInformationWireBase GetDebugInformationWire(int uid)
        {
            DebugInformationWireBase retVal;
            DebugInformationNet.DebugInformationWires.TryGetValue(uid, out retVal);
            return retVal;
        }

        /// <summary>
        /// Tryies to get a DebugInformationWire object which belongs to the current recalculationNet.
        /// This function use the given IFLDWire identity.
        /// </summary>
        public DebugInformationWireBase GetDebugInformationWire(DOL.DOLPrivate.FLDInterface.IFLDWire wire)
        {
            DebugInformationWireBase retVal = null;
            if (wire != null)
            {
                retVal = GetDebugInformationWire(wire.UId);
            }
            return retVal;
        }

        #endregion

        #region DebugInformationReference

        /// <summary>
        /// Returns the RecalculationReference object which belongs to the reference object set in this function.
        /// </summary>
        /// <param name="uid">Identity of the reference used to search for the recalcultionReference object.</param>
        /// <returns>RecalculationReference object. In case it does not exists, <c>null</c> is returned.</returns>
        public DebugInformationReferenceBase GetDebugInformationReference(int uid)
        {
            DebugInformationReferenceBase retVal;
            DebugInformationNet.DebugInformationReferences.TryGetValue(uid, out retVal);
            return retVal;
        }

        /// <summary>
        /// Returns the RecalculationReference object which belongs to the reference object set in this function.
        /// </summary>
        /// <param name="reference">The reference used to search for the recalculationReference object.</param>
        /// <returns>RecalculationReference object. In case it does not exists, <c>null</c> is returned.</returns>
        public DebugInformationReferenceBase GetDebugInformationReference(DOL.DOLPrivate.FLDInterface.IFLDReference reference)
        {
            DebugInformationReferenceBase retVal = null;
            if (reference != null)
            {
                retVal = GetDebugInformationReference(reference.UId);
            }
            return retVal;
        }

        #endregion

        #region DebugInformationConnection

        /// <summary>
        /// Returns the DebugInformationConnection object which belongs to the connection set in this function.
        /// </summary>
        /// <param name="connection">The connection the DebugInformationConnection object shall be resolved for.</param>
        /// <returns>DebugInformationConnection object. In case it does not exists, <c>null</c> is returned.</returns>
        public DebugInformationConnectionBase GetDebugInformationConnection(DOL.DOLPrivate.FLDInterface.IFLDPartConnection connection)
        {
            DebugInformationConnectionBase retVal = null;
            if (connection != null)
                this.DebugInformationNet.DebugInformationConnections.TryGetValue(connection, out retVal);

            return retVal;
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Repeated calls return early, so Dispose(true) runs at most once through this path.
        /// </summary>
        public void Dispose()
        {
            if (m_IsDisposed)
                return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees all resources of this wrapper object.
        /// </summary>
        protected virtual void Dispose(bool cleanManagedResources)
        {
            if (m_IsDisposed)
                return;
            m_IsDisposed = true;
        }

        private bool m_IsDisposed = false;

        #endregion

        #endregion
    }
}
