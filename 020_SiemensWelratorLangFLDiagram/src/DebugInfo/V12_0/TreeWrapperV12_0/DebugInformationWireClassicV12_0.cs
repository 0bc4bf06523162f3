using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0
{
    /// <summary>
    /// A wire of the classic recalculation net with its classic FLD debug information and the
    /// parts it connects.
    /// </summary>
    internal class DebugInformationWireClassicV12_0 : DebugInformationWireV12_0
    {
        public DebugInformationWireClassicV12_0(IFLDWire wire, DebugInformationNetBase debugInformationNet, DebugInformationElementBase[] recalculationConnections)
            : base(wire, debugInformationNet, recalculationConnections)
        {
        }

        public DebugInformationFLDClassicV12_0 GetOrCreateClassicFldDIVersionIndependent()
        {
            if (FldDIElementClassic == null)
            {
                FldDIElementClassic = new DebugInformationFLDClassicV12_0(UId);
                ((DebugInformationNetClassicV12_0)DebugInformationNet).AddFldDIElementClassic(FldDIElementClassic);
            }
            return FldDIElementClassic;
        }

        /// <summary>The part the wire reaches at the pin of the given name, or null.</summary>
        public DebugInformationPartClassicV12_0 GetDebugInformationPart(PinNames pinName)
        {
            return DebugInformationConnections.OfType<DebugInformationConnectionClassicV12_0>()
                .Where(connection => connection.UId != null && connection.UId.Name == pinName)
                .Select(connection => connection.DebugInformationPart)
                .FirstOrDefault();
        }
    }
}
