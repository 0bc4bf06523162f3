/*
 * Presents a part of the classic recalculation net through its classic types. The net,
 * connections, wires and connection lookups of the base part are cast to their classic classes;
 * where an element is not classic, the result is null or the entry is dropped. The part also
 * creates its classic FLD debug information on demand and registers it with the net. It finds the
 * wire of its last connected input as well.
 */
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// A part of the classic recalculation net: its connections, wires and net as classic
    /// elements, and its classic FLD debug information.
    /// </summary>
    internal class DebugInformationPartClassicV12_0 : DebugInformationPartV12_0
    {
        public DebugInformationPartClassicV12_0(IFLDPart part, DebugInformationNetBase debugInformationNet, DebugInformationConnectionBase[] recalculationConnections)
            : base(part, debugInformationNet, recalculationConnections)
        {
        }

        /// <summary>Marks the part as passed during a walk through the net.</summary>
        public bool Visited { get; set; }

        public new DebugInformationNetClassicV12_0 DebugInformationNet
        {
            get { return base.DebugInformationNet as DebugInformationNetClassicV12_0; }
        }

        /// <summary>
        /// With an always-true condition, only the type argument decides which connections are
        /// returned.
        /// </summary>
        public new DebugInformationConnectionClassicV12_0[] DebugInformationConnections
        {
            get { return GetDebugInformationConnectionsWhere<DebugInformationConnectionClassicV12_0>(connection => true); }
        }

        public DebugInformationFLDClassicV12_0 GetOrCreateClassicFldDIVersionIndependent()
        {
            // Created on the first call with the part's UId and registered with the net, so the
            // net's element dictionary holds it too; later calls return the same instance.
            if (FldDIElementClassic == null)
            {
                FldDIElementClassic = new DebugInformationFLDClassicV12_0(UId);
                DebugInformationNet.AddFldDIElementClassic(FldDIElementClassic);
            }
            return FldDIElementClassic;
        }

        public bool ValidForClassicTargets()
        {
            return Gate.ValidForClassicTargets();
        }

        /// <summary>The line-in pin of the part with its own attributes.</summary>
        public IFLDPinInstance GetLineInPin()
        {
            // Uses the part's own attributes; the overload in DebugInformationPartV12_0 adds the
            // net's target type.
            return GetLineInPin(PartAttributes);
        }

        /// <summary>The wire at the last connected input of the part, or null.</summary>
        public DebugInformationWireClassicV12_0 GetLastWireIn()
        {
            // Connections are taken in their stored order, and only those with an input pin are
            // kept. Those without a classic wire are skipped. For example, if input 1 is wired and
            // input 2 is not, the result is the wire of input 1; with no wired input it is null.
            return DebugInformationConnections
                .Where(connection => connection.Pin != null && connection.Pin.IsInDir)
                .Select(connection => connection.DebugInformationWire)
                .LastOrDefault(wire => wire != null);
        }

        public new DebugInformationConnectionClassicV12_0 GetDebugInformationConnection(PinNames pinName)
        {
            return base.GetDebugInformationConnection(pinName) as DebugInformationConnectionClassicV12_0;
        }

        public new DebugInformationConnectionClassicV12_0 GetDebugInformationConnection(PinNames pinName, int number)
        {
            return base.GetDebugInformationConnection(pinName, number) as DebugInformationConnectionClassicV12_0;
        }

        public new DebugInformationConnectionClassicV12_0 GetDebugInformationConnection(IFLDPartConnectionInternalUId pinID)
        {
            return base.GetDebugInformationConnection(pinID) as DebugInformationConnectionClassicV12_0;
        }

        public new DebugInformationConnectionClassicV12_0[] GetDebugInformationConnections(PinNames pinName)
        {
            // OfType drops entries that are not classic connections, nulls included, so the array
            // may be shorter than the base result.
            return base.GetDebugInformationConnections(pinName).OfType<DebugInformationConnectionClassicV12_0>().ToArray();
        }

        public new DebugInformationWireClassicV12_0 GetDebugInformationWire(IFLDPartConnectionInternalUId pinID)
        {
            return base.GetDebugInformationWire(pinID) as DebugInformationWireClassicV12_0;
        }

        public DebugInformationWireClassicV12_0 GetDebugInformationWire(PinNames pinName)
        {
            // PinID.Get turns the pin name into its pin ID, which is then looked up through the
            // overload above.
            return GetDebugInformationWire(PinID.Get(pinName));
        }
    }
}
