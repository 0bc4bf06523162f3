namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Shared names and values used by safety providers and consumers; string values must match
    /// node, block and member names elsewhere, so renaming a value breaks lookups.
    /// </summary>
    public static class FOpcUaConstants
    {
        /// <summary>
        /// Namespace URI of the OPC UA Safety information model.
        /// </summary>
        public const string UaSafetyNamespace = "http://opcfoundation.org/UA/Safety";
        public const int ResponseHeaderLength = 21;
        /// <summary>
        /// Lower bound for monitoring numbers; values below 256 are not accepted as valid.
        /// </summary>
        public const uint MinimumMonitoringNumber = 256;

        /// <summary>
        /// Default structure signature version, passed into structure signature calculation.
        /// </summary>
        public const ushort DefaultSafetyStructureSignatureVersion = 1;

        //Consumer
        public const int SafetyDataMaximumLength = 1500;

        //Provider
        public const byte ProviderLevel = 3;

        /// <summary>
        /// Numeric identifiers of nodes in the safety namespace.
        /// </summary>
        public class NumericId
        {
            /// <summary>
            /// UANodeId.NamespaceIndex=0, UANodeId.Identifier=1002
            /// SafetyProviderParametersType
            /// </summary>
            public const uint SafetyProviderParametersType = 1002;

            /// <summary>
            /// UANodeId.NamespaceIndex=0, UANodeId.Identifier=1003
            /// SafetyProviderType
            /// </summary>
            public const uint SafetyProviderType = 1003;

            /// <summary>
            /// UANodeId.NamespaceIndex=0, UANodeId.Identifier=5002
            /// BrowseName=SafetyACSet
            /// </summary>
            public const uint SafetyACSet = 5002;
        }

        /// <summary>
        /// Browse names of safety nodes; they must match the nodeset exactly.
        /// </summary>
        public const string SafetyACSet = "SafetyACSet";
        public const string SafetyObjectMapping = "SafetyObjectMapping";
        public const string SafetyProviderListType = "SafetyProviderListType";
        public const string Parameters = "Parameters";

        /// <summary>
        /// Property browse names of a safety provider's parameters.
        /// </summary>
        public const string SafetyBaseIDActive = "SafetyBaseIDActive";       
        public const string SafetyBaseIDConfigured = "SafetyBaseIDConfigured";
        public const string SafetyProviderDelay = "SafetyProviderDelay";
        public const string SafetyProviderIDActive = "SafetyProviderIDActive";
        public const string SafetyProviderIDConfigured = "SafetyProviderIDConfigured";
        public const string SafetyProviderLevel = "SafetyProviderLevel";
        public const string SafetyPubSubImplemented = "SafetyPubSubImplemented";
        public const string SafetyServerImplemented = "SafetyServerImplemented";
        public const string SafetyStructureIdentifier = "SafetyStructureIdentifier";
        public const string SafetyStructureSignature = "SafetyStructureSignature";
        public const string SafetyStructureSignatureVersion = "SafetyStructureSignatureVersion";
        public const string ReadSafetyData = "ReadSafetyData";
        public const string ReadSafetyDiagnostics = "ReadSafetyDiagnostics";

        //SafetyConsumer Block Parameters
        public const string InMonitoringNumber = "InMonitoringNumber";
        public const string InSafetyConsumerID = "InSafetyConsumerID";
        public const string InFlags = "InFlags";
        public const string OutSafetyData = "OutSafetyData";
        public const string OutFlags = "OutFlags";
        public const string OutSPDU_ID_1 = "OutSPDU_ID_1";
        public const string OutSPDU_ID_2 = "OutSPDU_ID_2";
        public const string OutSPDU_ID_3 = "OutSPDU_ID_3";
        public const string OutSafetyConsumerID = "OutSafetyConsumerID";
        public const string OutMonitoringNumber = "OutMonitoringNumber";
        public const string OutCRC = "OutCRC";
        public const string OutNonSafetyData = "OutNonSafetyData";

        /// <summary>
        /// Names used to register and resolve extension components; each must match the full type
        /// name of its component.
        /// </summary>
        public class Dlc
        {
            public const string BaseProductExtension =
                                    "Siemens.Welrator.Safety.OpcUa.Base.Integration.BaseProductExtension";
            public const string BaseService = "Siemens.Welrator.Safety.OpcUa.Base.BaseService";
            public const string StructureCheckService
                            = "Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.StructureCheckService";
            public const string SafetyDetector = "Siemens.Welrator.Safety.OpcUa.Base.Integration.SafetyDetector";
            public const string ProviderListEngine =
                            "Siemens.Welrator.Safety.OpcUa.Client.List.ProviderListEngine";
            public const string DeviceChangeHandler =
                            "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.DeviceChangeHandler";
            public const string SSVChangeHandler =
                            "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.SSVChangeHandler";
            public const string FActivationChangeHandler =
                            "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.FActivationChangeHandler";
            public const string PrintingExtension =
                            "Siemens.Welrator.Safety.OpcUa.Base.Printing.PrintingExtension";
            public const string FWipeExtension =
                            "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.FWipeExtension";
            public const string DownloadExtension =
                            "Siemens.Welrator.Safety.OpcUa.Base.Download.DownloadExtension";
            public const string NodesetAccess =
                            "Siemens.Welrator.Safety.OpcUa.Base.NodesetAccess";
            public const string BaseModel = "Siemens.Welrator.Safety.OpcUa.Base.BaseModel";
            public const string BaseDsl = "Siemens.Welrator.Safety.OpcUa.Base.Compile.BaseDslExtension";
            public const string MappingExtension =
                            "Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping.MappingExtension";
            public const string SemanticCheckExtension =
                            "Siemens.Welrator.Safety.OpcUa.Base.Compile.SemanticCheckExtension";
            public const string PreCompileCheckExtension =
                            "Siemens.Welrator.Safety.OpcUa.Base.Compile.PreCompileCheckExtension";
            public const string SafetyCompileTracker =
                            "Siemens.Welrator.Safety.OpcUa.Base.Compile.SafetyCompileTracker";
            public const string PreDownloadCheckExtension =
                            "Siemens.Welrator.Safety.OpcUa.Base.Download.PreDownloadCheckExtension";
            public const string MainCompileExtension =
                            "Siemens.Welrator.Safety.OpcUa.Server.Compile.PlainBlocksToCreateCodedsFinderUpcUa";
            public const string LibrarySupportExtension =
                            "Siemens.Welrator.Safety.OpcUa.Base.MasterCopy.LibrarySupportExtension";
            public const string ClientProductExtension =
                            "Siemens.Welrator.Safety.OpcUa.Client.Integration.OpcClientExtension";
            public const string ClientListExtension =
                            "Siemens.Welrator.Safety.OpcUa.Client.List.ClientListExtension";
            public const string ClientUiExtension = "Siemens.Welrator.Safety.OpcUa.Client.UI.OpcUaClientUiExtension";
            public const string ClientService = "Siemens.Welrator.Safety.OpcUa.Client.ClientService";
            public const string ClientModel = "Siemens.Welrator.Safety.OpcUa.Client.ClientModel";
            public const string ClientDsl = "Siemens.Welrator.Safety.OpcUa.Client.Compile.ClientDslExtension";
            public const string ClientCompiler = "Siemens.Welrator.Safety.OpcUa.Client.Compile.ClientCompilerExtension";
            public const string ClientCore = "Siemens.Welrator.Safety.OpcUa.Client.Compile.ClientCoreExtension";
            public const string ClientFactory = "Siemens.Welrator.Safety.OpcUa.Client.ClientFactory";
            public const string ClientCheckFactory =
                            "Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck.ClientCheckFactory";
            public const string ClientExtension =
                            "Siemens.Welrator.Safety.OpcUa.Client.Integration.ClientExtension";
            public const string ServerProductExtension =
                            "Siemens.Welrator.Safety.OpcUa.Server.Integration.OpcServerExtension";
            public const string ServerUiExtension =
                            "Siemens.Welrator.Safety.OpcUa.Server.UI.OpcUaServerUiExtension";
            public const string ServerBusinessLogicExtension =
                            "Siemens.Welrator.Safety.OpcUa.Server.ServerBusinessLogicExtension";
            public const string ServerService = "Siemens.Welrator.Safety.OpcUa.Server.ServerService";
            public const string ServerModel = "Siemens.Welrator.Safety.OpcUa.Server.ServerModel";
            public const string ServerCompiler =
                            "Siemens.Welrator.Safety.OpcUa.Server.Compile.ServerCompilerExtension";
            public const string ServerDsl = "Siemens.Welrator.Safety.OpcUa.Server.Compile.ServerDslExtension";
            public const string ServerCore = "Siemens.Welrator.Safety.OpcUa.Server.Compile.ServerCoreExtension";
            public const string ServerFactory = "Siemens.Welrator.Safety.OpcUa.Server.ServerFactory";
            public const string ServerExtension =
                            "Siemens.Welrator.Safety.OpcUa.Server.Integration.ServerExtension";

        }

        #region APPLICATION ARCHITECTURE

        /// <summary>
        /// Member names of the consumer library block; same value as DnWATCHDOG_TIMEOUT_SPI below.
        /// </summary>
        public const string ConsumerLibBlockWatchdogTimeoutMember = "dnWATCHDOG_TIMEOUT_SPI";

        public const string ConsumerLibBlockStructureSignatureMember = "udnSAFETY_STRUCTURE_SIGNATURE_SPI";

        /// <summary>
        /// Prefixes for generated provider and consumer block names; suffixes are appended to them.
        /// </summary>
        public const string F_OPC_UA_Provider = "F_OPC_UA_PROVIDER_";

        public const string ProviderInstancePrefix = "F_OPC_UA_PROVIDER_IDB_";

        public const string F_OPC_UA_Consumer = "F_OPC_UA_CONSUMER_";

        public const string ConsumerRequestInstancePrefix = "F_OPC_UA_REQUEST_IDB_";

        public const string F_OPC_Consumer_Response = "F_OPC_RESPONSE_";

        public const string F_OPC_Consumer_Request = "F_OPC_REQUEST_";

        /// <summary>
        /// Block interface names of the provider and consumer blocks.
        /// </summary>
        public const string COM = "COM";

        public const string F_OPC_UA_Diagnostic_Provider = "F_OPC_UA_DIAGNOSTIC_PROVIDER_";

        public const string F_OPC_UA_Diagnostic_Provider_Instance = "F_OPC_UA_DIAGNOSTIC_PROVIDER_INSTANCE";


        #endregion
        #region BLOCKINTERFACE

        public const string F_OPC_UA_PROVIDER = "F_OPC_UA_PROVIDER";

        public const string F_OPC_UA_CONSUMER_REQUEST = "F_OPC_UA_CONSUMER_REQUEST";

        public const string F_OPC_UA_CONSUMER_RESPONSE = "F_OPC_UA_CONSUMER_RESPONSE";


        public const string UdnSAFETY_CONSUMER_ID_SPI = "udnSAFETY_CONSUMER_ID_SPI";

        public const string SafetyBaseID = "SafetyBaseID";


        /// <summary>
        /// SafetyData and ConsumerSafetyData share the same value "SAFETY_DATA", so both resolve to
        /// the same member.
        /// </summary>
        public const string SafetyData = "SAFETY_DATA";

        public const string ConsumerSafetyData = "SAFETY_DATA";

        public const string ConsumerNonSafetyData = "NON_SAFETY_DATA";

        public const string ConsumerNonSafetyDataFSV = "NON_SAFETY_DATA_FSV";

        public const string ConsumerReceivedSafetyData = "RECEIVED_SAFETY_DATA";


        public const string MonitoringNumber = "MonitoringNumber";


        public const string SafetyConsumerID = "SafetyConsumerID";


        public const string OperatorAckProvider = "OperatorAckProvider";

        public const string OperatorAckRequested = "OperatorAckRequested";


        public const string ActivateFSV = "ActivateFSV";

        public const string EnableTestMode = "EnableTestMode";


        //SafetyProvider Block Parameters

        public const string PassValues = "PASS_VALUES";

        public const string InputSignals = "INPUT_SIGNALS";

        /// <summary>
        /// NonSafetyData equals ConsumerNonSafetyData; provider and consumer use the same member
        /// name.
        /// </summary>
        public const string NonSafetyData = "NON_SAFETY_DATA";

        public const string OutputSignals = "OUTPUT_SIGNALS";

        public const string ProviderID = "PROVIDER_ID";

        public const string BaseID = "BASE_ID";

        public const string Dummy = "Dummy";

        /// <summary>
        /// Internal SPI member names of the safety blocks; case and prefixes must be kept as
        /// written.
        /// </summary>
        public const string UdnCrcCalculationArrayLength = "udnCRC_ARRAY_LENGTH";

        public const string UdnStructureSignature = "udnSTRUCTURE_SIGNATURE";

        public const string UdnProviderID_SPI = "udnPROVIDER_ID_SPI";

        public const string AudnBaseID_SPI = "audnBASE_ID_SPI";

        public const string AudnSAFETY_BASE_ID_SPI = "audnSAFETY_BASE_ID_SPI";

        public const string UdnSAFETY_PROVIDER_ID_SPI = "udnSAFETY_PROVIDER_ID_SPI";

        public const string UdnSAFETY_PROVIDER_LEVEL_SPI = "udnSAFETY_PROVIDER_LEVEL_SPI";

        public const string UdnSAFETY_STRUCTURE_SIGNATURE_SPI = "udnSAFETY_STRUCTURE_SIGNATURE_SPI";

        public const string BSAFETY_OA_NEC_SPI = "bSAFETY_OA_NEC_SPI";

        public const string DnWATCHDOG_TIMEOUT_SPI = "dnWATCHDOG_TIMEOUT_SPI";

        public const string DnERROR_INTERVAL_LIMIT_SPI = "dnERROR_INTERVAL_LIMIT_SPI";

        //ServerInterface Method Parameters

        public const string ServerMethodPre = "OPC_UA_ServerMethodPre_Instance";
        public const string ServerMethodPost = "OPC_UA_ServerMethodPost_Instance";

        /// <summary>
        /// Fixed values for the provider level member, one per level 0 to 4; level 0 maps to 0.
        /// </summary>
        public const uint UdnSAFETY_PROVIDER_LEVEL_SPI_0_Value = 0;

        public const uint UdnSAFETY_PROVIDER_LEVEL_SPI_1_Value = 294725761;

        public const uint UdnSAFETY_PROVIDER_LEVEL_SPI_2_Value = 1685866068;

        public const uint UdnSAFETY_PROVIDER_LEVEL_SPI_3_Value = 3735723502;

        public const uint UdnSAFETY_PROVIDER_LEVEL_SPI_4_Value = 2873619259;

        public const string DnDESIGNATED_CYCLE_TIME = "dnDESIGNATED_CYCLE_TIME";

        //Static string constants for FOpcUaBool

        public const string BoolTrue = "BOOL_TRUE";

        /// <summary>
        /// String representations of boolean values for FOpcUaBool.
        /// </summary>
        public const string BoolFalse = "BOOL_FALSE";

        //Method Call State

        public const string MethodCalled = "METHOD_CALLED";

        /// <summary>
        /// States of a server method call, ordered from called through pre and post processing to
        /// finished.
        /// </summary>
        public const string MethodPreDone = "METHOD_PRE_DONE";

        public const string MethodPostDone = "METHOD_POST_DONE";

        public const string MethodPostError = "METHOD_POST_ERROR";

        public const string MethodFinished = "METHOD_FINISHED";

        #endregion
    }
}
