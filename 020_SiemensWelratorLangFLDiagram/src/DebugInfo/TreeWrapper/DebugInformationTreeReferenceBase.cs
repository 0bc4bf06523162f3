/*
 * Wraps one tree reference for a debug-information tree and passes its operand, ident and IDs
 * straight through. DebugInformationFLDRef resolves the reference's FLD reference to the net's
 * debug-information reference by UId each time it is read. ToString gives a one-line diagnostic
 * text.
 */
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using DOLPrivate = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper
{
    internal class DebugInformationTreeReferenceBase
    {
        private DOLPrivate.FLDInterface.IFLDTreeReference m_TreeReference;
        private DebugInformationTreeBase m_DebugInformationTree;

        public DebugInformationTreeReferenceBase(DebugInformationTreeBase debugInformationTree, DOLPrivate.FLDInterface.IFLDTreeReference treeReference)
        {
            if (debugInformationTree == null)
                throw new System.ArgumentNullException("debugInformationTree");

            if (treeReference == null)
                throw new System.ArgumentNullException("treeReference");

            // Both arguments are checked for null, so the forwarding properties below need no null
            // checks on these fields.
            m_DebugInformationTree = debugInformationTree;
            m_TreeReference = treeReference;
        }

        protected DOLPrivate.FLDInterface.IFLDTreeReference TreeReference
        {
            get { return m_TreeReference; }
        }

        protected DebugInformationTreeBase DebugInformationTree
        {
            get { return m_DebugInformationTree; }
        }

        /// <summary>
        /// Reached through the tree; the tree's constructor rejects a null net, so this is never
        /// null.
        /// </summary>
        protected DebugInformationNetBase DebugInformationNet
        {
            get { return m_DebugInformationTree.DebugInformationNet; }
        }

        public IOperand Operand
        {
            get { return m_TreeReference.Operand; }
        }

        public IIdent Ident
        {
            get { return m_TreeReference.Ident; }
        }

        public int FLDRefID
        {
            get { return m_TreeReference.FLDRefID; }
        }

        /// <summary>
        /// Returns null when the reference has no FLD reference or when the net has no
        /// debug-information entry under that reference's UId.
        /// </summary>
        public DebugInformationReferenceBase DebugInformationFLDRef
        {
            get
            {
                var debugInformationFLDRef = m_TreeReference.FLDRef;
                DebugInformationReferenceBase DebugInformationRef = null;

                if ((debugInformationFLDRef != null) &&
                    DebugInformationNet.DebugInformationReferences.ContainsKey(debugInformationFLDRef.UId))
                {
                    DebugInformationRef = DebugInformationNet.DebugInformationReferences[debugInformationFLDRef.UId];
                }

                return DebugInformationRef;
            }
        }

        public int AWLRefID
        {
            get { return m_TreeReference.AWLRefID; }
        }

        /// <summary>
        /// Produces text such as "Ident: none, FLDUId: 12, AWLUId: 7, {TypeName}" when no ident is
        /// set.
        /// </summary>
        public override string ToString()
        {
            StringBuilder toStringBuilder = new StringBuilder();
            toStringBuilder.Append("Ident: ");
            if (Ident != null)
            {
                // Prefers Name, then AbsDispString for storage idents, then Display(); when all
                // three are empty, only the separator is written after "Ident: ".
                if (!string.IsNullOrEmpty(Ident.Name))
                {
                    toStringBuilder.Append(Ident.Name);
                }
                else if ((Ident is IStorage) && !string.IsNullOrEmpty(((IStorage)Ident).AbsDispString))
                {
                    toStringBuilder.Append(((IStorage)Ident).AbsDispString);
                }
                else if (!string.IsNullOrEmpty(Ident.Display()))
                {
                    toStringBuilder.Append(Ident.Display());
                }

                toStringBuilder.Append(", ");
            }
            else
            {
                toStringBuilder.Append("none, ");
            }

            toStringBuilder.Append("FLDUId: " + m_TreeReference.FLDRefID.ToString() + ", ");
            toStringBuilder.Append("AWLUId: " + m_TreeReference.AWLRefID.ToString() + ", ");
            toStringBuilder.Append("{" + GetType().ToString() + "}");
            return toStringBuilder.ToString();
        }
    }
}
