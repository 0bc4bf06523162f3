using System.Collections.Generic;
using System.Diagnostics.Tracing;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal.Data
{
    /// <summary>
    /// Data about information per project.
    /// </summary>
    [EventData]
    public struct SplDownloadInfo
    {
        /// <summary>
        /// Explicit backing fields are used because ObInfo must create its list lazily, which an
        /// auto-property cannot do in a struct.
        /// </summary>
        private string type;
        private string operatingMode;
        private string pLCFamily;
        private string pLCId;
        private string pLCType;
        /// <summary>
        /// This is null in a default(SplDownloadInfo) until ObInfo is first read.
        /// </summary>
        private List<SplDownloadInfoOb> m_ObInfo;

        /// <summary>
        /// The type of the DL action (DownloadToCPU or LoadToPG)
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }


        /// <summary>
        /// The operating mode of the PLC
        /// </summary>
        public string OperatingMode
        {
            get { return operatingMode; }
            set { operatingMode = value; }
        }

        /// <summary>
        /// The family of the target PLC
        /// </summary>
        public string PLCFamily
        {
            get { return pLCFamily; }
            set { pLCFamily = value; }
        }

        /// <summary>
        /// The device type of the PLC
        /// </summary>
        public string PLCId
        {
            get { return pLCId; }
            set { pLCId = value; }
        }

        /// <summary>
        /// The device type of the PLC
        /// </summary>
        public string PLCType
        {
            get { return pLCType; }
            set { pLCType = value; }
        }

        /// <summary>
        /// OB specific download paramters
        /// </summary>
        public List<SplDownloadInfoOb> ObInfo
        {
            // The list is created on first read, so a default struct never returns null. Because
            // this is a struct, a copy made before the first read gets its own separate list.
            get { if (m_ObInfo == null) { m_ObInfo = new List<SplDownloadInfoOb>(); } return m_ObInfo; }
        }
    }

    /// <summary>
    /// Filled from DownloadCommandStarted event for OB blocks
    /// </summary>
    [EventData]
    public struct SplDownloadInfoOb
    {
        /// <summary>
        /// The type of the OB (0c, 80, 81, 82, 83, 85, 86, 88)
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The name of the OB property (CyclicInterruptExecutionPhaseOffset, CyclicInterruptInterval)
        /// </summary>
        public string Attribute { get; set; }

        /// <summary>
        /// Value of the Attribute
        /// </summary>
        public string Value { get; set; }
    }
}
