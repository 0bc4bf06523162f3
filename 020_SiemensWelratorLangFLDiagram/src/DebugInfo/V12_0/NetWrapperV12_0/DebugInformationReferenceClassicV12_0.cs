/*
 * Narrows a reference or label of the classic recalculation net to classic types. It also creates
 * the element's classic FLD debug information on demand and registers it with the net.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// A reference or label of the classic recalculation net with its classic FLD debug
    /// information.
    /// </summary>
    internal class DebugInformationReferenceClassicV12_0 : DebugInformationReferenceV12_0
    {
        public DebugInformationReferenceClassicV12_0(IFLDReference reference, DebugInformationNetBase debugInformationNet)
            : base(reference, debugInformationNet)
        {
        }

        public new DebugInformationWireClassicV12_0 DebugInformationWire
        {
            // Null when no wire is attached or when the wire is not classic.
            get { return base.DebugInformationWire as DebugInformationWireClassicV12_0; }
        }

        public DebugInformationFLDClassicV12_0 GetOrCreateClassicFldDIVersionIndependent()
        {
            if (FldDIElementClassic == null)
            {
                // Created only once, under this reference's UId. The net is cast directly to the
                // classic net before registering, so the entry lands in the net's element
                // dictionary.
                FldDIElementClassic = new DebugInformationFLDClassicV12_0(UId);
                ((DebugInformationNetClassicV12_0)DebugInformationNet).AddFldDIElementClassic(FldDIElementClassic);
            }
            return FldDIElementClassic;
        }
    }
}
