using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// A wire of the recalculation net with its status debug value, whether the recalculation has
    /// determined it, and the debug values and editor requests read for it.
    /// </summary>
    internal class DebugInformationWireV12_0 : DebugInformationWireBase, IRecalculationElementV12_0
    {
        private readonly RecalculationStateV12_0 m_State = new RecalculationStateV12_0();

        public DebugInformationWireV12_0(IFLDWire wire, DebugInformationNetBase debugInformationNet, DebugInformationElementBase[] recalculationConnections)
            : base(wire, debugInformationNet, recalculationConnections)
        {
        }

        /// <summary>The classic FLD debug information of this wire, if the block has one.</summary>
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

        public IDebugValueRecalculateableV12_0 GetNewDebugValue(IDebugJob debugJob, int uid)
        {
            return RecalculationStateV12_0.GetNewDebugValue(DebugInformationNet, debugJob, uid);
        }

        /// <summary>The reference declared on this wire, or null.</summary>
        public DebugInformationReferenceV12_0 GetRecalculationReferenceFromWire()
        {
            return GetDebugInformationReferenceFromWire() as DebugInformationReferenceV12_0;
        }
    }
}
