using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper
{
    /// <summary>
    /// Base class for the part elements.
    /// </summary>
    internal class DebugInformationPartBase: DebugInformationElementBase, IDebugInformationElementUpdate
    {
        #region Fieds

        /// <summary>
        /// Replaced wholesale on unlink and relink, so callers holding the array from
        /// DebugInformationConnections keep the old contents.
        /// </summary>
        private DebugInformationConnectionBase[] m_DebugInformationConnections;
        private readonly IFLDPart m_Part;

        #endregion

        #region Constructors

        public DebugInformationPartBase(IFLDPart part, DebugInformationNetBase debugInformationNet, DebugInformationConnectionBase[] recalculationConnections)
            :base(debugInformationNet)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            
            m_Part = part;
            // A null connection list becomes an empty array, so DebugInformationConnections and
            // the filters over it never see null.
            m_DebugInformationConnections = recalculationConnections ?? new DebugInformationConnectionBase[0];
        }
        #endregion

        #region Properties

        protected IFLDPart Part
        {
            get
            {
                return m_Part;
            }
        }

        protected IFLDGate Gate
        {
            get
            {
                // Part is never null after construction, but Gate may be; GateType and FamilyType
                // fall back to Undef instead of throwing.
                return Part == null ? null : Part.Gate;
            }
        }

        /// <summary>
        /// Corresponds to <see cref="IFLDNetElement.UId"/> of the owned FLD part.
        /// </summary>
        public int UId
        {
            get
            {
                return m_Part.UId;
            }
        }
        
        /// <summary>
        /// Corresponds to the gate type of the owned FLD part.
        /// </summary>
        public GateTypeInternal GateType
        {
            get
            {
                if (Gate != null)
                {
                    return Gate.Type;
                }
                return GateTypeInternal.Undef;
            }
        }

        /// <summary>
        /// Corresponds to <see cref="FamilyType"/> of the owned FLD part.
        /// </summary>
        public FamilyType FamilyType
        {
            get
            {
                if (Gate != null
                    && Gate.Family != null)
                {
                    return Gate.Family.Type;
                }
                return FamilyType.Undef;
            }
        }

        /// <summary>
        /// Corresponds to <see cref="IFLDPart.PartAttributes"/> of the owned FLD part.
        /// </summary>
        public IFLDPartAttributes PartAttributes
        {
            get
            {
                return Part.PartAttributes;
            }
        }

        /// <summary>
        /// Corresponds to the recalculation connections of the owned FLD part.
        /// </summary>
        public DebugInformationConnectionBase[] DebugInformationConnections
        {
            get
            {
                return m_DebugInformationConnections;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reports the part's DisableENO flag unchanged.
        /// </summary>
        public bool IsEnEnPart
        {
            get
            {
                return Part.DisableENO;
            }
        }

        /// <summary>
        /// Returns <see cref="IFLDPartConnectionInternalUId"/> of the out pin
        /// </summary>
        /// <returns></returns>
        public IFLDPartConnectionInternalUId GetOutPinID()
        {
            return Part.GateFacade.GetLineOutPinID();
        }

        /// <summary>
        /// Calculates the directly connected referenceID if there is one. In case of a networkcut there could be more then one referenceID.
        /// </summary>
        /// <param name="pinName">
        /// The <see cref="PinNames"/>.
        /// </param>
        /// <returns>
        /// Returns the calculated referenceID.
        /// Returns null if there is no directly connected  referenceID.
        /// </returns>
        public DebugInformationReferenceBase GetDebugInformationReference(PinNames pinName)
        {
            DebugInformationReferenceBase debugInformationReference = null;
            if (Part != null)
            {
                IFLDReference fldReference = null;
                IFLDWire fldWire;
                // A pin without a wire, or with a null wire, yields no reference and the method
                // returns null.
                if (Part.AccessHelper.TryGetWire(PinID.Get(pinName), out fldWire)
                    && fldWire != null)
                {
                    // Ok, if the two parts are connected without a reference between, only one reference is added to the wire declaration.
                    // Both parts points to this only declared reference. There is no change of the reference, if there is a cut over network borders.
                    if (fldWire.Connections.Count == 2)
                    {
                        // With exactly two connections the wire joins two parts, and the single
                        // declared reference (if any) is shared by both ends.
                        fldReference = fldWire.AccessHelper.GetReferences().FirstOrDefault();
                    }
                    else if (fldWire.Connections.Count > 2 && fldWire.Connections[0] as IFLDReference != null)
                    {
                        fldReference = (IFLDReference)fldWire.Connections[0];
                    }
                }
                if (fldReference != null)
                {
                    // Reuses the net's existing wrapper for this reference or creates one, so
                    // repeated calls return the same wrapper where the net caches it.
                    debugInformationReference = DebugInformationNet.GetOrCreateDebugInformationReference(fldReference);
                }
            }

            return debugInformationReference;
        }

        /// <summary>
        /// Calculates the next <see cref="DebugInformationConnectionBase"/> for the specified fld pin
        /// </summary>
        /// <param name="pinName"></param>
        /// <returns></returns>
        public DebugInformationConnectionBase GetDebugInformationConnection(PinNames pinName)
        {
            DebugInformationConnectionBase debugInformationConnection = null;

            IFLDPartConnection fldPartConnection;
            // Unlike the overloads below, this one skips the lookup when TryGetConnection reports
            // failure.
            if (Part != null && Part.AccessHelper.TryGetConnection(pinName, out fldPartConnection))
            {
                debugInformationConnection = base.GetDebugInformationConnection(fldPartConnection);
            }

            return debugInformationConnection;
        }

        /// <summary>
        /// Calculates the next <see cref="DebugInformationConnectionBase"/> for the specified fld pin
        /// </summary>
        /// <param name="pinName"></param>
        /// <returns></returns>
        public DebugInformationConnectionBase GetDebugInformationConnection(PinNames pinName, int number)
        {
            DebugInformationConnectionBase debugInformationConnection = null;

            if (Part != null)
            {
                IFLDPartConnection fldPartConnection;
                // The result of TryGetConnection is ignored, so a missing pin passes a null
                // connection to the base lookup; the null check in GetOperandTypeOfConnection
                // relies on that lookup returning null.
                Part.AccessHelper.TryGetConnection(pinName, number, out fldPartConnection);
                debugInformationConnection = base.GetDebugInformationConnection(fldPartConnection);
            }

            return debugInformationConnection;
        }

        public DebugInformationConnectionBase GetDebugInformationConnection(IFLDPartConnectionInternalUId pinID)
        {
            DebugInformationConnectionBase debugInformationConnection = null;

            if (Part != null)
            {
                IFLDPartConnection fldPartConnection;
                // As above, failure of TryGetConnection is not checked here and the out value is
                // passed on as is.
                Part.AccessHelper.TryGetConnection(pinID, out fldPartConnection);
                debugInformationConnection = base.GetDebugInformationConnection(fldPartConnection);
            }

            return debugInformationConnection;
        }

        /// <summary>
        /// Get's the <see cref="TypeClass"/> of the connection with the specified PinName.
        /// Throws <see cref="ArgumentException"/> in case there is no connection with the specified PinName.
        /// </summary>
        /// <param name="pinName">The name of the connection.</param>
        /// <returns>The <see cref="TypeClass"/> of the connection.</returns>
        public TypeClass GetOperandTypeOfConnection(PinNames pinName)
        {
            DebugInformationConnectionBase debugInformationConnection = GetDebugInformationConnection(pinName);

            if (debugInformationConnection == null)
            {
                // Turns a missing pin into an exception instead of a null result, so callers need
                // no null check on the type.
                throw new ArgumentException(string.Format("No connection with Pin name {0}", pinName), "pinName");
            }

            return debugInformationConnection.OperandType;
        }


        /// <summary>
        /// Get's the <see cref="TypeClass"/> of the connection with the specified <paramref name="pinName">PinName</paramref> and <paramref name="number">number</paramref>.
        /// Throws <see cref="ArgumentException"/> in case there is no connection with the specified PinName and number.
        /// </summary>
        /// <param name="pinName">The name of the connection.</param>
        /// <param name="number">Can be a negative number.</param>
        /// <returns></returns>
        public TypeClass GetOperandTypeOfConnection(PinNames pinName, int number)
        {
            DebugInformationConnectionBase debugInformationConnection = GetDebugInformationConnection(pinName, number);

            if (debugInformationConnection == null)
            {
                throw new ArgumentException(string.Format("No connection with Pin name {0} and number {1}", pinName, number), "pinName");
            }

            return debugInformationConnection.OperandType;
        }

        /// <summary>
        /// Get's the <see cref="TypeClass"/> of the connection with the specified <paramref name="pinID">PinID</paramref>.
        /// </summary>
        /// <param name="pinID">The pinID of the connection.</param>
        /// <returns>The <see cref="TypeClass"/> of the connection.</returns>
        public TypeClass GetOperandTypeOfConnection(PinID pinID)
        {
            // The PinID is cast to the internal UId interface to reach the pin-ID overload of
            // GetDebugInformationConnection.
            DebugInformationConnectionBase debugInformationConnection = GetDebugInformationConnection((IFLDPartConnectionInternalUId)pinID);

            if (debugInformationConnection == null)
            {
                throw new ArgumentException(string.Format("No connection with Pin ID {0}", pinID), "pinID");
            }

            return debugInformationConnection.OperandType;
        }

        /// <summary>
        /// Retrieve all debug information connection with the specified pin name
        /// </summary>
        /// <param name="pinName"></param>
        /// <returns></returns>
        public DebugInformationConnectionBase[] GetDebugInformationConnections(PinNames pinName)
        {
            // Filters only the stored recalculation connections; an unlinked part, or one relinked
            // with null, returns an empty array.
            return DebugInformationConnections.Where(c => c.UId.Name == pinName).ToArray();
        }

        /// <summary>
        /// Both bounds are inclusive: 0 to 2 gives three entries. Numbers with no connection still
        /// add a null entry, so positions match the numbers; a lower bound above the upper gives an
        /// empty array.
        /// </summary>
        public DebugInformationConnectionBase[] GetDebugInformationConnections(int lowerBound, int upperBound, PinNames pinName)
        {
            List<DebugInformationConnectionBase> results = new List<DebugInformationConnectionBase>();

            for (int i = lowerBound; i <= upperBound; i++)
            {
                results.Add(GetDebugInformationConnection(pinName, i));        
            }

            return results.ToArray();
        }

        public DebugInformationWireBase GetDebugInformationWire(IFLDPartConnectionInternalUId pinID)
        {
            DebugInformationWireBase debugInformationWire = null;

            if (Part != null)
            {
                IFLDPartConnection fldPartConnection;
                // A failed lookup leaves the connection null, and the null checks below then
                // return no wire.
                Part.AccessHelper.TryGetConnection(pinID, out fldPartConnection);
                if (fldPartConnection != null
                    && fldPartConnection.Wire != null)
                {
                    debugInformationWire = base.GetDebugInformationWire(fldPartConnection.Wire.UId);
                }
            }

            return debugInformationWire;
        }

        public override bool Synchronise()
        {
            // The base result is returned unchanged; re-registering the part with the net does not
            // affect the alive state.
            Boolean isAlive = base.Synchronise();

            // Makes sure the net holds a wrapper for this part after synchronising; the returned
            // wrapper is not used.
            DebugInformationNet.GetOrCreateDebugInformationPart(Part);

            return isAlive;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            // The invariant culture keeps the UId text the same whatever the thread culture.
            builder.AppendFormat("UId = {0}, GateType = {1}", UId.ToString(CultureInfo.InvariantCulture),GateType);
            builder.AppendFormat(", {{{0}}}", GetType().ToString());

            return builder.ToString();
        }

        protected TConnection[] GetDebugInformationConnectionsWhere<TConnection>(Predicate<TConnection> predicate)
        {
            // Cast throws InvalidCastException if any stored connection is not a TConnection, so
            // TConnection must fit every element.
            return m_DebugInformationConnections.Cast<TConnection>().Where(c => predicate(c)).ToArray();
        }
        #endregion

        #region IDebugInformationElementUpdate Members

        void IDebugInformationElementUpdate.UnlinkDebugInformationElement()
        {
            // Drops all links to connections while keeping the FLD part, so the wrapper can be
            // relinked later.
            m_DebugInformationConnections = new DebugInformationConnectionBase[0];
        }

        bool IDebugInformationElementUpdate.IsLinkedToFldElement(IFLDNetElement netElement)
        {
            if (netElement == null)
            {
                throw new ArgumentNullException("netElement");
            }

            // Compares with the owned FLD part through its Equals; a wrapper matches only the
            // element it was built for.
            return m_Part.Equals(netElement);
        }

        void IDebugInformationElementUpdate.RelinkDebugInformationElement(DebugInformationElementBase[] newConnections)
        {
            if (newConnections == null)
            {
                m_DebugInformationConnections = new DebugInformationConnectionBase[0];
                return;
            }

            // Every element must be a DebugInformationConnectionBase, or Cast throws when ToArray
            // runs it; null input becomes an empty array.
            m_DebugInformationConnections = newConnections.Cast<DebugInformationConnectionBase>().ToArray();
        }

        #endregion
	}
}
