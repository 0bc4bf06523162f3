namespace RALBENEX.Siemens.Welrator.Rse.Model {
    using System;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using RALBENEX.Siemens.Welrator.Rse.Model.IPI.File.Private;

    
    /// <summary>
    /// Interface "IRseCpuSettingsData" of namespace "Siemens.Simatic.Rse.Model"
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IRseCpuSettingsDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory {
        
        public IAttributeSet CreateAttributeSet(ICoreObject obj) {
            return new IRseCpuSettingsDataImplementation(obj);
        }
    }
    
    /// <summary>
    /// Interface "IRseCpuSettingsData" of namespace "Siemens.Simatic.Rse.Model"
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IRseCpuSettingsDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Rse.Model.IRseCpuSettingsData {
        
        /// <summary>
        /// Constructor for attribute set with id IRseCpuSettingsData
        /// </summary>
        internal IRseCpuSettingsDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(4337665))) {
        }
        
        /// <summary>
        /// The attribute AlarmBufferSizeCalculated
        /// </summary>
        public int AlarmBufferSizeCalculated {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(0);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute AutoGenerateAndDownload
        /// </summary>
        public bool AutoGenerateAndDownload {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(1);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute CallUserBlock
        /// </summary>
        public bool CallUserBlock {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(2);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute ChangeAlarmBufferSize
        /// </summary>
        public bool ChangeAlarmBufferSize {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(3);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute ChangeAlarmsPerCycle
        /// </summary>
        public bool ChangeAlarmsPerCycle {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(4);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute CpuInStopByChannelError
        /// </summary>
        public bool CpuInStopByChannelError {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(5);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute CpuInStopByComponentError
        /// </summary>
        public bool CpuInStopByComponentError {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(6);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute CpuInStopByRackError
        /// </summary>
        public bool CpuInStopByRackError {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(7);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute CpuInStopBySubComponentError
        /// </summary>
        public bool CpuInStopBySubComponentError {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(8);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute DBBlockName
        /// </summary>
        public string DBBlockName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(9);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute DBBlockNumber
        /// </summary>
        public int DBBlockNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(10);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute DiagnosticStatusDBName
        /// </summary>
        public string DiagnosticStatusDBName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(11);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(11, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute DiagnosticStatusDBNumber
        /// </summary>
        public int DiagnosticStatusDBNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(12);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(12, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute EnableRse
        /// </summary>
        public bool EnableRse {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(13);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(13, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute EvalDeviceDeactivated
        /// </summary>
        public bool EvalDeviceDeactivated {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(14);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(14, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute ExportAfterGeneration
        /// </summary>
        public bool ExportAfterGeneration {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(15);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(15, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute ExportDirectory
        /// </summary>
        public string ExportDirectory {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(16);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(16, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute FBBlockName
        /// </summary>
        public string FBBlockName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(17);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(17, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute FBBlockNumber
        /// </summary>
        public int FBBlockNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(18);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(18, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute FCBlockName
        /// </summary>
        public string FCBlockName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(19);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(19, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute FCBlockNumber
        /// </summary>
        public int FCBlockNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(20);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(20, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute GenerateByHWCompile
        /// </summary>
        public bool GenerateByHWCompile {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(21);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(21, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute GlobalDBBlockName
        /// </summary>
        public string GlobalDBBlockName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(22);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(22, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute GlobalDBBlockNumber
        /// </summary>
        public int GlobalDBBlockNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(23);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(23, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute HMIExportDirectory
        /// </summary>
        public string HMIExportDirectory {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(24);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(24, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute HashOfLastGraphDescription
        /// </summary>
        public int HashOfLastGraphDescription {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(25);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(25, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute LastGraphDescriptionBlob
        /// </summary>
        public CoreArrayCoreBlob LastGraphDescriptionBlob {
            get {
                using (base.StateEnterForRead()) {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayCoreBlob)(base.ProtectedGetAttribute(26)));
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(26, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute LastGraphDescriptionString
        /// </summary>
        public string LastGraphDescriptionString {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(27);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(27, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute MessageBufferSize
        /// </summary>
        public int MessageBufferSize {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(28);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(28, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute MessagesPerCycle_1
        /// </summary>
        public int MessagesPerCycle_1 {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(29);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(29, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute MessagesPerCycle_2
        /// </summary>
        public int MessagesPerCycle_2 {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(30);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(30, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute MessagesPerCycle_3
        /// </summary>
        public int MessagesPerCycle_3 {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(31);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(31, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute OBNumbersToDeleteRSECall
        /// </summary>
        public CoreArrayInt32 OBNumbersToDeleteRSECall {
            get {
                using (base.StateEnterForRead()) {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayInt32)(base.ProtectedGetAttribute(32)));
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(32, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute OBNumbersToInsertRSECall
        /// </summary>
        public CoreArrayInt32 OBNumbersToInsertRSECall {
            get {
                using (base.StateEnterForRead()) {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayInt32)(base.ProtectedGetAttribute(33)));
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(33, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute OBsToCreate
        /// </summary>
        public CoreArrayInt32 OBsToCreate {
            get {
                using (base.StateEnterForRead()) {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayInt32)(base.ProtectedGetAttribute(34)));
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(34, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute PBBlockName
        /// </summary>
        public string PBBlockName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(35);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(35, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute PBBlockNumber
        /// </summary>
        public int PBBlockNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(36);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(36, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute PNBlockName
        /// </summary>
        public string PNBlockName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(37);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(37, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute PNBlockNumber
        /// </summary>
        public int PNBlockNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(38);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(38, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute ProfiNetIODB
        /// </summary>
        public bool ProfiNetIODB {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(39);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(39, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute ProfibusDPDB
        /// </summary>
        public bool ProfibusDPDB {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(40);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(40, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute RTDataConsistencyTimeStamp
        /// </summary>
        public System.DateTime RTDataConsistencyTimeStamp {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeDateTime(41);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(41, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute RseVersionAtLastGeneration
        /// </summary>
        public string RseVersionAtLastGeneration {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(42);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(42, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute SendAlarmForDeviceDeactivated
        /// </summary>
        public bool SendAlarmForDeviceDeactivated {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(43);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(43, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute SendHMIMessages
        /// </summary>
        public bool SendHMIMessages {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(44);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(44, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute SettingsChanged
        /// </summary>
        public bool SettingsChanged {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(45);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(45, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute SettingsHash
        /// </summary>
        public int SettingsHash {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(46);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(46, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute TimeStampOfLastDB
        /// </summary>
        public System.DateTime TimeStampOfLastDB {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeDateTime(47);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(47, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute TimeStampOfLastFB
        /// </summary>
        public System.DateTime TimeStampOfLastFB {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeDateTime(48);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(48, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute TimeStampOfLastFC
        /// </summary>
        public System.DateTime TimeStampOfLastFC {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeDateTime(49);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(49, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute TimeStampOfLastGeneration
        /// </summary>
        public System.DateTime TimeStampOfLastGeneration {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeDateTime(50);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(50, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute TimeStampOfLastProfiNetIODB
        /// </summary>
        public System.DateTime TimeStampOfLastProfiNetIODB {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeDateTime(51);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(51, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute TimeStampOfLastProfibusDPDB
        /// </summary>
        public System.DateTime TimeStampOfLastProfibusDPDB {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeDateTime(52);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(52, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute TimeStampsOfLastGlobalDBs
        /// </summary>
        public CoreArrayDateTime TimeStampsOfLastGlobalDBs {
            get {
                using (base.StateEnterForRead()) {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayDateTime)(base.ProtectedGetAttribute(53)));
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(53, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute UseDiagnosticStatusDB
        /// </summary>
        public bool UseDiagnosticStatusDB {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeBool(54);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(54, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute UserBlockInterfaceArguments
        /// </summary>
        public CoreArrayCoreXmlBlob UserBlockInterfaceArguments {
            get {
                using (base.StateEnterForRead()) {
                    return ((global::Siemens.Automation.ObjectFrame.CoreArrayCoreXmlBlob)(base.ProtectedGetAttribute(55)));
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(55, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute UserDBBlockName
        /// </summary>
        public string UserDBBlockName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(56);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(56, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute UserDBBlockNumber
        /// </summary>
        public int UserDBBlockNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(57);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(57, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute UserFBBlockName
        /// </summary>
        public string UserFBBlockName {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeString(58);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(58, value, true, true, true);
            }
        }
        
        /// <summary>
        /// The attribute UserFBBlockNumber
        /// </summary>
        public int UserFBBlockNumber {
            get {
                using (base.StateEnterForRead()) {
                    return base.ProtectedGetAttributeInt32(59);
                }
            }
            set {
                base.ProtectedSetAttributeWithStateHandling(59, value, true, true, true);
            }
        }
    }
}
