/*
 * Wraps a tree reference for a debug information tree, giving typed access to its V12_0 debug
 * information reference and to the wrapped FLD reference.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0
{
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.FLD;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    internal class DebugInformationTreeReferenceClassicV12_0 : DebugInformationTreeReferenceBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DebugInformationTreeReferenceClassicV12_0(DebugInformationTreeBase debugInformationTree, IFLDTreeReference treeReference)
            : base(debugInformationTree, treeReference)
        {
        }

        /// <summary>
        /// Returns the debug information class from the base
        /// </summary>
        public new DebugInformationReferenceClassicV12_0 DebugInformationFLDRef
        {
            get
            {
                // The "as" cast returns null instead of throwing when the base object is not a
                // DebugInformationReferenceClassicV12_0.
                return base.DebugInformationFLDRef as DebugInformationReferenceClassicV12_0;
            }
        }

        /// <summary>
        /// Return the TreeReference.FLDRef we are wrapping
        /// </summary>
        public IFLDReference FLDRef
        {
            get
            {
                // Read through TreeReference on each access, so this always shows the reference
                // currently held there.
                return TreeReference.FLDRef;
            }
        }
    }
}
