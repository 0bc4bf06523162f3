using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// A part connection of the recalculation net: whether its status is determined, and the
    /// status of the wire it is connected to.
    /// </summary>
    internal class DebugInformationConnectionV12_0 : DebugInformationConnectionBase
    {
        public DebugInformationConnectionV12_0(IFLDPartConnection connection, DebugInformationNetBase recalculationNet)
            : base(connection, recalculationNet)
        {
        }

        public bool DebugStatusDetermined { get; set; }

        /// <summary>The wire at this connection, or null if none is connected.</summary>
        public DebugInformationWireV12_0 RecalculationWire
        {
            get { return DebugInformationWire as DebugInformationWireV12_0; }
        }

        /// <summary>The part this connection belongs to.</summary>
        public DebugInformationPartV12_0 RecalculationPart
        {
            get { return DebugInformationPart as DebugInformationPartV12_0; }
        }

        /// <summary>The status value of the connected wire, or null.</summary>
        public IDebugValueRecalculateableV12_0 GetWireStatusValue()
        {
            DebugInformationWireV12_0 wire = RecalculationWire;
            return wire == null ? null : wire.DebugValueStatus;
        }

        /// <summary>Gives the connected wire the value and marks the wire and this connection determined.</summary>
        public void SetWireStatusValue(IDebugValueRecalculateableV12_0 debugValue)
        {
            DebugInformationWireV12_0 wire = GetOrCreateWireStatus();
            if (wire != null)
            {
                wire.DebugValueStatus.SetCalcValue(debugValue);
                MarkDetermined(wire);
            }
        }

        /// <summary>Gives the connected wire the raw value and marks the wire and this connection determined.</summary>
        public void SetWireStatusValue(long value, int age, DebugValueJobFlags flags)
        {
            DebugInformationWireV12_0 wire = GetOrCreateWireStatus();
            if (wire != null)
            {
                wire.DebugValueStatus.SetCalcValue(value, age, flags);
                MarkDetermined(wire);
            }
        }

        private DebugInformationWireV12_0 GetOrCreateWireStatus()
        {
            DebugInformationWireV12_0 wire = RecalculationWire;
            if (wire != null && wire.DebugValueStatus == null)
            {
                wire.DebugValueStatus = wire.GetNewDebugValue(null, wire.UId);
            }
            return wire;
        }

        private void MarkDetermined(DebugInformationWireV12_0 wire)
        {
            wire.DebugStatusDetermined = true;
            DebugStatusDetermined = true;
        }
    }
}
