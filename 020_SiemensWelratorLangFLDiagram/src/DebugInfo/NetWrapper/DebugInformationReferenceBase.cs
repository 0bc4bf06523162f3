/*
 * Wraps one FLD reference for debug information, exposing its ident, operand and UId and finding
 * the debug wrappers of the wire and part it is attached to through the base class lookups.
 * Synchronise first runs the base synchronisation and, when that reports the element alive, makes
 * sure the reference's wire also has a wrapper in the owning net. The
 * IDebugInformationElementUpdate members match this wrapper to an FLD element by Equals on the
 * wrapped reference. Unlinking and relinking do nothing here, because a reference keeps no
 * connection array.
 */
using System.Text;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// Base class for the DebugInformationReference element.
    /// </summary>
    internal class DebugInformationReferenceBase : DebugInformationElementBase, IDebugInformationElementUpdate
    {
        /// <summary>
        /// Set once in the constructor, which rejects null, so every member can read it without a
        /// null check.
        /// </summary>
        private IFLDReference m_Reference;

        public DebugInformationReferenceBase(IFLDReference reference, DebugInformationNetBase debugInformationNet)
            : base(debugInformationNet)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }
            m_Reference = reference;
        }


        /// <summary>
        /// Get's the underlying FLD reference.
        /// </summary>
        protected IFLDReference Reference
        {
            get
            {
                return m_Reference;
            }
        }

        public IIdent Ident
        {
            get
            {
                return m_Reference.Ident;
            }
        }

        /// <summary>
        /// Get's the underlying operand.
        /// </summary>
        public IOperand Operand
        {
            get
            {
                // Yields null when the ident is not an operand, for example a label, so callers
                // and ToString must check for null before using it.
                return m_Reference.Ident as IOperand;
            }
        }

        /// <summary>
        /// <see cref="IFLDNetElement.UId"/> of the underlying FLD reference.
        /// </summary>
        public int UId
        {
            get
            {
                return m_Reference.UId;
            }
        }

        public DebugInformationWireBase DebugInformationWire
        {
            get
            {
                // A reference without a wire gives null instead of a lookup.
                IFLDWire wire = m_Reference.Wire;
                DebugInformationWireBase result = null;
                if (wire != null)
                {
                    result = GetDebugInformationWire(wire);
                }
                return result;
            }
        }

        public DebugInformationPartBase DebugInformationPart
        {
            get
            {
                // GetPart may return null; then the property is null as well.
                IFLDPart debugInformationPart = m_Reference.GetPart();
                DebugInformationPartBase result = null;
                if (debugInformationPart != null)
                {
                    result = GetDebugInformationPart(debugInformationPart);
                }
                return result;
            }
        }


        public IFLDReference GetFLDReference()
        {
            return Reference;
        }

        public override bool Synchronise()
        {
            bool isAlive = base.Synchronise();

            // The wire is only registered when the base synchronisation reports this element
            // alive; otherwise the base result is passed on unchanged.
            if (isAlive
                && m_Reference != null)
            {
                isAlive = true;
                if (m_Reference.Wire != null)
                {
                    // The returned wrapper is not used; the call only ensures the net holds a
                    // wrapper for this wire.
                    DebugInformationNet.GetOrCreateDebugInformationWire(m_Reference.Wire);
                }
            }
            return isAlive;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder("");

            builder.AppendFormat("UId = {0}", UId.ToString());
            if (Reference != null && !String.IsNullOrEmpty(Reference.DisplayName))
            {
                builder.AppendFormat(", DisplayName = {0}", Reference.DisplayName);
            }
            if (Operand != null)
            {
                builder.AppendFormat(", Operand = {0}, OperandRefId = {1}", Operand.Display(), Operand.RefId.ToString());
            }
            // A label ident has no operand display, so its name and RefId are printed instead.
            if (Ident is ILabel)
            {
                builder.AppendFormat(", Label = {0}, IdentRefId = {1}", Ident.Name, Ident.RefId.ToString());
            }
            builder.Append(", {" + GetType().ToString() + "}");

            return builder.ToString();
        }

        #region IDebugInformationElementUpdate Members

        /// <summary>
        /// Left empty because this wrapper has no connection array to clear.
        /// </summary>
        void IDebugInformationElementUpdate.UnlinkDebugInformationElement()
        {
        }

        bool IDebugInformationElementUpdate.IsLinkedToFldElement(IFLDNetElement netElement)
        {
            if (netElement == null)
            {
                throw new ArgumentNullException("netElement");
            }

            // Throws for a null argument and otherwise reports whether the given element equals
            // the wrapped reference.
            return m_Reference.Equals(netElement);
        }

        void IDebugInformationElementUpdate.RelinkDebugInformationElement(DebugInformationElementBase[] newConnections)
        {

        }

        #endregion
    }
}
