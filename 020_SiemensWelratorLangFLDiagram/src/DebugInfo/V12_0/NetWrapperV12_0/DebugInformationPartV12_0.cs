using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// A part of the recalculation net: its status debug value, whether the recalculation has
    /// determined it, the debug values and editor requests read for it, and the routine that
    /// recalculates it.
    /// </summary>
    internal class DebugInformationPartV12_0 : DebugInformationPartBase, IRecalculationElementV12_0
    {
        private readonly RecalculationStateV12_0 m_State = new RecalculationStateV12_0();

        public DebugInformationPartV12_0(IFLDPart part, DebugInformationNetBase debugInformationNet, DebugInformationConnectionBase[] recalculationConnections)
            : base(part, debugInformationNet, recalculationConnections)
        {
        }

        /// <summary>The classic FLD debug information of this part, if the block has one.</summary>
        public DebugInformationFLDClassicV12_0 FldDIElementClassic { get; set; }

        /// <summary>The status debug value; by default the one read under the status look-at key.</summary>
        public IDebugValueRecalculateableV12_0 DebugValueStatus
        {
            get { return m_State.GetDebugValueStatus(); }
            set { m_State.DebugValueStatus = value; }
        }

        public bool DebugStatusDetermined { get; set; }

        public IDictionary<object, IDebugValueRecalculateableV12_0> DebugValueList
        {
            get { return m_State.DebugValueList; }
        }

        public IDictionary<FLDRequestV12_0, IDebugValueRecalculateableV12_0> DebugRequestsValuesEditor
        {
            get { return m_State.DebugRequestsValuesEditor; }
        }

        /// <summary>The routine the dispatcher chose for this part (cached on the first recalculation).</summary>
        public RecalculateDebugStatusMethodForPartV12_0 RecalculateDebugStatusMethodForPart { get; set; }

        /// <summary>The part's connections as recalculation connections.</summary>
        public DebugInformationConnectionV12_0[] RecalculationConnections
        {
            get { return GetDebugInformationConnectionsWhere<DebugInformationConnectionV12_0>(connection => true); }
        }

        public IDebugValueRecalculateableV12_0 GetNewDebugValue(IDebugJob debugJob, int uid)
        {
            return RecalculationStateV12_0.GetNewDebugValue(DebugInformationNet, debugJob, uid);
        }

        /// <summary>The line-in pin of the part's gate for the net's target and the given attributes.</summary>
        public IFLDPinInstance GetLineInPin(IFLDPartAttributes partAttributes)
        {
            return Gate.GetLineInPin(DebugInformationNet.TargetType, partAttributes);
        }

        public DebugInformationConnectionV12_0 GetRecalculationConnection(PinNames pinName)
        {
            return GetDebugInformationConnection(pinName) as DebugInformationConnectionV12_0;
        }

        public DebugInformationConnectionV12_0 GetRecalculationConnection(IFLDPartConnectionInternalUId pinID)
        {
            return GetDebugInformationConnection(pinID) as DebugInformationConnectionV12_0;
        }

        public DebugInformationReferenceV12_0 GetRecalculationReference(PinNames pinName)
        {
            return GetDebugInformationReference(pinName) as DebugInformationReferenceV12_0;
        }

        public DebugInformationReferenceV12_0 GetRecalculationReference(int uid)
        {
            return GetDebugInformationReference(uid) as DebugInformationReferenceV12_0;
        }

        public DebugInformationWireV12_0 GetRecalculationWire(int uid)
        {
            return GetDebugInformationWire(uid) as DebugInformationWireV12_0;
        }

        public DebugInformationWireV12_0 GetRecalculationWire(IFLDPartConnectionInternalUId pinID)
        {
            return GetDebugInformationWire(pinID) as DebugInformationWireV12_0;
        }
    }
}
