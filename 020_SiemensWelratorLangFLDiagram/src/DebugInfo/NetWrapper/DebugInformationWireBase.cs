/*
 * Wraps one FLD wire together with an array of recalculation connections, whose elements may be
 * connection or reference wrappers. HasOperand decides from the number of connections on the wire
 * where to look for a reference and whether that reference carries an operand. Synchronise runs
 * the base synchronisation and then ensures the net holds a wrapper for this wire, returning the
 * base result. Unlinking empties the connection array and relinking replaces it with the array it
 * is given, so the array is never null after construction.
 */
using System.Text;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper
{
    using System;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// Base class for the DebugInformationWire element.
    /// </summary>
    internal class DebugInformationWireBase : DebugInformationElementBase, IDebugInformationElementUpdate
    {

        #region Fields

        /// <summary>
        /// Holds DebugInformationConnectionBase or DebugInformationReferenceBase elements; ToString
        /// prints the UId of either kind.
        /// </summary>
        private DebugInformationElementBase[] m_DebugInformationConnections;
        private IFLDWire m_Wire;
        #endregion

        #region Constructors

        public DebugInformationWireBase(
            IFLDWire wire,
            DebugInformationNetBase debugInformationNet,
            DebugInformationElementBase[] recalculationConnections)
            : base(debugInformationNet)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            m_Wire = wire;
            m_DebugInformationConnections = recalculationConnections;
            // A null argument becomes an empty array, so ToString and callers can read Length
            // without a null check.
            m_DebugInformationConnections = m_DebugInformationConnections ?? new DebugInformationConnectionBase[0];
        }

        #endregion
        #region Properties

        /// <summary>
        /// Get's the underlying FLD wire.
        /// </summary>
        protected IFLDWire Wire
        {
            get
            {
                return m_Wire;
            }
        }

        /// <summary>
        /// Corresponds to the recalculation connections of the owned FLD wire.
        /// </summary>
        public DebugInformationElementBase[] DebugInformationConnections
        {
            get
            {
                return m_DebugInformationConnections;
            }
        }

        /// <summary>
        /// Gets if the referred FLD wire is a powerline.
        /// </summary>
        public Boolean Powerline
        {
            get
            {
                return Wire.Powerline;
            }
        }

        public Boolean HasOperand
        {
            get
            {
                // Stays false for wires with fewer than two connections and whenever no reference
                // with an operand is found.
                Boolean hasOperand = false;
                if (Wire != null)
                {
                    // With more than two connections only the first connection is inspected; for
                    // example, three connections whose first is a reference with an operand give
                    // true, while a first connection that is not a reference gives false.
                    if (Wire.Connections.Count > 2)
                    {
                        // Ok, if the two parts are connected without reference between, only one reference is added to the wire declaration.
                        // Both parts points to this only declared reference. There is no change of the reference, if there is a cut over network borders.
                        IFLDReference reference = Wire.Connections[0].AsReference;
                        if (reference != null)
                        {
                            if (reference.Operand != null)
                            {
                                hasOperand = true;
                            }
                        }
                    }
                    else if (Wire.Connections.Count == 2)
                    { // if the referred FLD wire connects two parts, there is probably an operand between the parts.
                        // With exactly two connections the wire must list exactly one reference;
                        // zero or several references leave the result false.
                        if (Wire.AccessHelper.GetReferences().Count() == 1)
                        {
                            IFLDReference reference = Wire.AccessHelper.GetReferences().First();
                            if (reference != null)
                            {
                                if (reference.Operand != null)
                                {
                                    hasOperand = true;
                                }
                            }
                        }
                    }
                }
                return hasOperand;
            }
        }

        /// <summary>
        /// Corresponds to IFLDNetElement.UId of the referred FLD wire.
        /// </summary>
        public Int32 UId
        {
            get
            {
                return Wire.UId;
            }
        }
        #endregion
        #region Methods

        public DebugInformationReferenceBase GetDebugInformationReferenceFromWire()
        {
            DebugInformationReferenceBase debugInformationReference = null;

            // Only the first reference listed on the wire is used; a wire without references
            // returns null.
            IFLDReference reference = Wire.AccessHelper.GetReferences().FirstOrDefault();
            if (reference != null)
            {
                debugInformationReference = GetDebugInformationReference(reference);
            }

            return debugInformationReference;
        }

        public override bool Synchronise()
        {
            Boolean isAlive = base.Synchronise();

            // The returned wrapper is discarded; the call only registers this wire with the net
            // and does not change the returned alive state.
            DebugInformationNet.GetOrCreateDebugInformationWire(Wire);

            return isAlive;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder("");

            builder.AppendFormat("UId = {0}", UId.ToString());

            if (Powerline)
            {
                builder.Append(", Powerline ");
            }

            // The count is the length of the recalculation connection array, with 0 printed if it
            // is null.
            builder.AppendFormat(", Connections = {0}", DebugInformationConnections != null ? DebugInformationConnections.Length.ToString() : "0");
            if (DebugInformationConnections != null)
            {
                builder.Append(" {");
                for (int i = 0; i < DebugInformationConnections.Length; i++)
                {
                    if (i != 0)
                    {
                        builder.Append(", ");
                    }

                    // Elements of neither wrapper type add no UId, although the separator before
                    // them is still written.
                    if (DebugInformationConnections[i] is DebugInformationConnectionBase)
                    {
                        builder.Append(((DebugInformationConnectionBase)DebugInformationConnections[i]).UId.ToString());
                    }
                    else if (DebugInformationConnections[i] is DebugInformationReferenceBase)
                    {
                        builder.Append(((DebugInformationReferenceBase)DebugInformationConnections[i]).UId.ToString());
                    }
                }
                builder.Append("}");
            }

            builder.Append(", {" + GetType().ToString() + "}");

            return builder.ToString();
        }

        #endregion
        #region IDebugInformationElementUpdate Members

        void IDebugInformationElementUpdate.UnlinkDebugInformationElement()
        {
            // Unlinking leaves an empty array instead of null, so later reads stay valid.
            m_DebugInformationConnections = new DebugInformationConnectionBase[0];
        }

        Boolean IDebugInformationElementUpdate.IsLinkedToFldElement(IFLDNetElement netElement)
        {
            if (netElement == null)
            {
                throw new ArgumentNullException("netElement");
            }

            // Throws for a null argument and otherwise compares the wrapped wire with the given
            // element by Equals.
            return m_Wire.Equals(netElement);
        }

        void IDebugInformationElementUpdate.RelinkDebugInformationElement(DebugInformationElementBase[] newConnections)
        {
            if (newConnections == null)
            {
                m_DebugInformationConnections = new DebugInformationConnectionBase[0];
                return;
            }
            // The given array is stored itself rather than copied, so later changes to it by the
            // caller show up in this wrapper.
            m_DebugInformationConnections = newConnections;
        }

        #endregion
    }
}
