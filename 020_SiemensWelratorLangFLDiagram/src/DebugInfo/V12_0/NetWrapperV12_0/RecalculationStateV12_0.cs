using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// What a part, wire or reference of the recalculation net holds for the status
    /// recalculation: the debug values read for it by look-at key, the editor values of the
    /// requests made on it, and its status value.
    /// </summary>
    internal sealed class RecalculationStateV12_0
    {
        private readonly Dictionary<object, IDebugValueRecalculateableV12_0> m_DebugValueList = new Dictionary<object, IDebugValueRecalculateableV12_0>();
        private readonly Dictionary<FLDRequestV12_0, IDebugValueRecalculateableV12_0> m_DebugRequestsValuesEditor = new Dictionary<FLDRequestV12_0, IDebugValueRecalculateableV12_0>();

        public IDebugValueRecalculateableV12_0 DebugValueStatus { get; set; }

        public IDictionary<object, IDebugValueRecalculateableV12_0> DebugValueList
        {
            get { return m_DebugValueList; }
        }

        public IDictionary<FLDRequestV12_0, IDebugValueRecalculateableV12_0> DebugRequestsValuesEditor
        {
            get { return m_DebugRequestsValuesEditor; }
        }

        /// <summary>
        /// The status value set on the element, else the one read for it under the status look-at
        /// key (which the element then keeps).
        /// </summary>
        public IDebugValueRecalculateableV12_0 GetDebugValueStatus()
        {
            IDebugValueRecalculateableV12_0 status;
            if (DebugValueStatus == null
                && m_DebugValueList.TryGetValue(DebugInformationFLDClassicV12_0.GetLookAtKey(DebugInformationFLDClassicV12_0.LookAtKeyEnum.Status), out status))
            {
                DebugValueStatus = status;
            }
            return DebugValueStatus;
        }

        /// <summary>A new recalculation value for the element, in the net's mnemonic and block.</summary>
        public static IDebugValueRecalculateableV12_0 GetNewDebugValue(DebugInformationNetBase net, IDebugJob debugJob, int uid)
        {
            return DebugUnitSupplierFldV12_0.GetNewDebugValue(uid, net.Mnemonic, debugJob, net.CodeBlock);
        }
    }
}
