using System;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.PredefinedTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Types = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper
{
    /// <summary>
    /// Representing the base of a fld connection. This could be either a InputConnection or a OutputConnection.
    /// </summary>
    internal class DebugInformationConnectionBase : DebugInformationElementBase
    {
        #region Constructors

        /// <summary>
        /// A connection is required; without it every property below would dereference null.
        /// </summary>
        public DebugInformationConnectionBase(IFLDPartConnection connection, DebugInformationNetBase recalculationNet) : base(recalculationNet)
        {
            if(connection == null)
                throw new ArgumentNullException("connection");
            m_Connection = connection;
        }

        #endregion

        #region Identity

        private readonly IFLDPartConnection m_Connection;

        /// <summary>
        /// Gets the <see cref="IFLDPartConnection">FLD connection</see>.
        /// </summary>
        protected  IFLDPartConnection Connection
        {
            get { return m_Connection; }
        }

        /// <summary>
        /// Gets the <see cref="IFLDPinInstance">FLD pin</see> related to this connection.
        /// </summary>
        public IFLDPinInstance Pin
        {
            get { return m_Connection.Pin; }
        }

        /// <summary>
        /// Gets the unique identification number of this connection.
        /// </summary>
        public IFLDPartConnectionInternalUId UId
        {
            get { return m_Connection.UId; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the this connection is negated (c.f. NAND operator).
        /// </summary>
        public bool Negated
        {
            get { return m_Connection.Negated; }
        }

        /// <summary>
        /// The type of the underlying pin.
        /// </summary>
        public virtual TypeClass OperandType
        {
            // Reads the type from FldPin rather than from the Pin property exposed above.
            get { return m_Connection.FldPin.Type.TypeClass; }
        }

        #endregion

        #region DebugInformationWire

        /// <summary>
        /// Null when the connection has no wire, or when the wire has no wrapper registered in this
        /// net yet. Synchronise creates that wrapper.
        /// </summary>
        public DebugInformationWireBase DebugInformationWire
        {
            get
            {
                IFLDWire wire = m_Connection.Wire;
                DebugInformationWireBase retVal = null;
                if (wire != null)
                {
                    retVal = GetDebugInformationWire(wire);
                }
                return retVal;
            }
        }

        #endregion

        #region DebugInformationPart

        /// <summary>
        /// Null when there is no part or no registered wrapper for it. Synchronise creates the
        /// wrapper on demand.
        /// </summary>
        public DebugInformationPartBase DebugInformationPart
        {
            get
            {
                IFLDPart part = m_Connection.Part;
                DebugInformationPartBase retVal = null;
                if (part != null)
                {
                    retVal = GetDebugInformationPart(part);
                }
                return retVal;
            }
        }

        #endregion

        #region DebugInformationReference

        /// <summary>
        /// Returns the recalculation reference of this connection. If there is
        /// no recalculation reference <c>null</c> is returned.
        /// If there is more than one, the first one is used and retured.
        /// </summary>
        /// <returns>
        /// If there are any references, they may be returned via this function.
        /// </returns>
        public DebugInformationReferenceBase GetReferenceFromConnection()
        {
            DebugInformationReferenceBase retVal = null;
            if (m_Connection.Wire != null)
            {
                // Only the first reference on the wire is used. FirstOrDefault gives null when
                // there are none, and the lookup overload then returns null.
                IFLDReference fLDReference = m_Connection.Wire.AccessHelper.GetReferences().FirstOrDefault();
                retVal = GetDebugInformationReference(fLDReference);
            }
            return retVal;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Registers wrappers for the attached wire and part in the owning net. Lookups through
        /// this connection only succeed after that has happened.
        /// </summary>
        public override bool Synchronise()
        {
            bool retVal = base.Synchronise();
            // If the base class reports failure, nothing is registered.
            if (retVal && m_Connection != null)
            {
                if(m_Connection.Wire != null)
                    this.DebugInformationNet.GetOrCreateDebugInformationWire(m_Connection.Wire);
                if (m_Connection.Part != null)
                    this.DebugInformationNet.GetOrCreateDebugInformationPart(m_Connection.Part);
            }
            return retVal;
        }

        #endregion

        public override string ToString()
        {
            StringBuilder retVal = new StringBuilder("");
            // The negation flag appears only when true, which keeps the usual output short.
            retVal.AppendFormat("Key = {0}", this.UId);
            if (this.Negated)
            {
                retVal.AppendFormat(", Negated = {0}", this.Negated);
            }
            retVal.Append(", {" + GetType().ToString() + "}");
            return retVal.ToString();
        }
    }
}
