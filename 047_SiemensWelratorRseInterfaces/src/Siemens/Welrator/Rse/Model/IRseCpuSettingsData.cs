using System;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Rse.Model
{
    /// <summary>
    /// interface class for object builders
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IRseCpuSettingsData : IAttributeSet
    {
        /// <summary>
        /// Attribute wrapping calculated size of the alarm buffer.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 1024)]
        int AlarmBufferSizeCalculated { get; set; }

        /// <summary>
        /// Attribute wrapping if automatic generation and download process is to be initiated.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool AutoGenerateAndDownload { get; set; }

        /// <summary>
        /// Attribute wrapping if there are messages configured for which the user shall call user code, e.g. the copying of a received RSE event number to a addresses PLC area.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool CallUserBlock { get; set; }

        /// <summary>
        /// Attribute wrapping if the alarm buffer size shall be set to a value other than default.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool ChangeAlarmBufferSize { get; set; }

        /// <summary>
        /// Attribute wrapping if the number of alarms to send shall be set to a value other than default.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool ChangeAlarmsPerCycle { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        bool CpuInStopByChannelError { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        bool CpuInStopByComponentError { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        bool CpuInStopByRackError { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        bool CpuInStopBySubComponentError { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "RSE_DB")]
        string DBBlockName { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 350)]
        int DBBlockNumber { get; set; }

        /// <summary>
        /// Attribute wrapping the name of the diagnostic status data block.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "RSE_DIAGNOSTIC_STATUS_DB")]
        string DiagnosticStatusDBName { get; set; }

        /// <summary>
        /// Attribute wrapping the number of the diagnostic status data block.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 377)]
        int DiagnosticStatusDBNumber { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool EnableRse { get; set; }

        /// <summary>
        /// Attribute wrapping if devices which are deactivated in the hardware are also evaluated during RSE generation.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool EvalDeviceDeactivated { get; set; }

        /// <summary>
        /// Attribute wrapping the flag if the generated slave hmi configuration shall be exported after RSE generation.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool ExportAfterGeneration { get; set; }

        /// <summary>
        /// Attribute wrapping the name of the export directory for the generated slave hmi confiuration.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "")]
        string ExportDirectory { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "RSE_FB")]
        string FBBlockName { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 390)]
        int FBBlockNumber { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "RSE_FC")]
        string FCBlockName { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 389)]
        int FCBlockNumber { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool GenerateByHWCompile { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "RSE_GLOBAL_DB")]
        string GlobalDBBlockName { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 351)]
        int GlobalDBBlockNumber { get; set; }

        /// <summary>
        /// Attribute wrapping the export directory for the slave hmi confiuration.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "")]
        string HMIExportDirectory { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        int HashOfLastGraphDescription { get; set; }
        /// <summary>
        /// Attribute wrapping contents of last graph description.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        CoreArrayCoreBlob LastGraphDescriptionBlob { get; set; }
        /// <summary>
        /// Attribute wrapping contents of last graph description.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "")]
        string LastGraphDescriptionString { get; set; }

        /// <summary>
        /// Attribute wrapping the size of the message buffer.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 1024)]
        int MessageBufferSize { get; set; }

        /// <summary>
        /// Attribute wrapping the minimum number of messages to send in an OB1 cycle.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 8)]
        int MessagesPerCycle_1 { get; set; }

        /// <summary>
        /// Attribute wrapping the minimum number of messages to send in a regular OB.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 32)]
        int MessagesPerCycle_2 { get; set; }

        /// <summary>
        /// Attribute wrapping the minimum number of messages to send in the last OB.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 8)]
        int MessagesPerCycle_3 { get; set; }
        /// <summary>
        /// numbers of OBs which need to be had a size check performed.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        CoreArrayInt32 OBNumbersToDeleteRSECall { get; set; }
        /// <summary>
        /// numbers of OBs which need to be had a size check performed.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        CoreArrayInt32 OBNumbersToInsertRSECall { get; set; }

        /// <summary>
        /// Attribute wrapping the OB numbers automatically created by RSE.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = new int[] { 41, 42, 121, 122, 80, 82, 83, 85, 86, 100, 102, 32768 })]
        CoreArrayInt32 OBsToCreate { get; set; }

        /// <summary>
        /// Attribute wrapping the name of the Programm block of the RSE system.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "TSUB_1")]
        string PBBlockName { get; set; }

        /// <summary>
        /// Attribute wrapping the number of the Programm block of the RSE system.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 1)]
        int PBBlockNumber { get; set; }

        /// <summary>
        /// Attribute wrapping the name of the FC of the RSE system, which calls user code.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "")]
        string PNBlockName { get; set; }

        /// <summary>
        /// Attribute wrapping the block number of the FC of the RSE system, which calls user code.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 0)]
        int PNBlockNumber { get; set; }

        /// <summary>
        /// Attribute wrapping the flag if a profinet IO data block shall be created for a device.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = true)]
        bool ProfiNetIODB { get; set; }

        /// <summary>
        /// Attribute wrapping the flag if a profibusDP data block shall be created for a device.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = true)]
        bool ProfibusDPDB { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh | CoreAttribute.Synth, DefaultValue = "1999-01-01")]
        DateTime RTDataConsistencyTimeStamp { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        string RseVersionAtLastGeneration { get; set; }

        /// <summary>
        /// Attribute wrapping if an alarm shall a send for a deactivated device.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = false)]
        bool SendAlarmForDeviceDeactivated { get; set; }

        /// <summary>
        /// Attribute wrapping if algarms for messages with message type messagetext shall be send to HMI.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = true)]
        bool SendHMIMessages { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh | CoreAttribute.Synth, DefaultValue = true)]
        bool SettingsChanged { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh | CoreAttribute.Synth, DefaultValue = 0)]
        int SettingsHash { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh | CoreAttribute.Synth, DefaultValue = "1999-01-01")]
        DateTime TimeStampOfLastDB { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh | CoreAttribute.Synth, DefaultValue = "1999-01-01")]
        DateTime TimeStampOfLastFB { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh | CoreAttribute.Synth, DefaultValue = "1999-01-01")]
        DateTime TimeStampOfLastFC { get; set; }

        /// <summary>
        /// Timestamp of last RSE generation.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "1999-01-01")]
        DateTime TimeStampOfLastGeneration { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh | CoreAttribute.Synth, DefaultValue = "1999-01-01")]
        DateTime TimeStampOfLastProfiNetIODB { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh | CoreAttribute.Synth, DefaultValue = "1999-01-01")]
        DateTime TimeStampOfLastProfibusDPDB { get; set; }

        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        CoreArrayDateTime TimeStampsOfLastGlobalDBs { get; set; }

        /// <summary>
        /// Attribute wrapping if a diagnostic status data block shall be created for a device, e.g. used by OM Client.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = true)]
        bool UseDiagnosticStatusDB { get; set; }

        /// <summary>
        /// Attribute wrapping a storage of lagacy userBlock parameters or variables.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh)]
        CoreArrayCoreXmlBlob UserBlockInterfaceArguments { get; set; }

        /// <summary>
        /// Attribute wrapping the name of the Userblock DB.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "DB_RSE_MSG_MATCH")]
        string UserDBBlockName { get; set; }

        /// <summary>
        /// Attribute wrapping the block number of the Userblock DB.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 1)]
        int UserDBBlockNumber { get; set; }

        /// <summary>
        /// Attribute wrapping the name of the Userblock FC.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = "USER_MSG_MATCH")]
        string UserFBBlockName { get; set; }

        /// <summary>
        /// Attribute wrapping the block number of the Userblock FC.
        /// </summary>
        [CoreAttribute(CoreAttribute.Adapter | CoreAttribute.EntityRefresh, DefaultValue = 1)]
        int UserFBBlockNumber { get; set; }
    }
}
