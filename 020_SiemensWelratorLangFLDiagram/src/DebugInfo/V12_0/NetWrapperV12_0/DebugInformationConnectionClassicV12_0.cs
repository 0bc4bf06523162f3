/*
 * Narrows the wire and part reached through a connection to their classic types, so the classic
 * net code can use them without casting.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// A part connection of the classic recalculation net, leading to classic parts and wires.
    /// </summary>
    internal class DebugInformationConnectionClassicV12_0 : DebugInformationConnectionV12_0
    {
        public DebugInformationConnectionClassicV12_0(IFLDPartConnection connection, DebugInformationNetBase recalculationNet)
            : base(connection, recalculationNet)
        {
        }

        public new DebugInformationWireClassicV12_0 DebugInformationWire
        {
            // The as cast yields null both when no wire is connected and when the wire is not a
            // classic one; the part property below behaves the same.
            get { return base.DebugInformationWire as DebugInformationWireClassicV12_0; }
        }

        public new DebugInformationPartClassicV12_0 DebugInformationPart
        {
            get { return base.DebugInformationPart as DebugInformationPartClassicV12_0; }
        }
    }
}
