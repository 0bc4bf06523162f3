using Siemens.Welrator.HwConfiguration.FHwcn.F;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// The values are explicit and consecutive; keep the existing numbers when adding members.
    /// </summary>
    public enum AlgorithmAttributeType
    {
        /// <summary>
        /// Undef is the default zero value.
        /// </summary>
        Undef = 0,
        CodedStructFromUdt = 1,
        CcorrFromUdt = 2,
        CcorrFromStruct = 3,
        SubValuesCodedStructFromUdt = 4,
        UdtFromFCommunication = 5,
        SubValuesUdtFromFCommunication = 6,
        ArrayWithUdtByteLength = 7,
        ArrayWithUdtProtocolByteLength = 8,
        UserSignal = 9,
        BSignatureType = 10,
        BSignatureValue = 11,
        InterfaceParameterNeeded = 12,
        SubChannel = 13,
        SystemBlockFromId = 14,
        SecondaryTargetMemberName = 15,
        IgnoreBytesAtEnd = 16,
        UdtFromOpcUA = 17,
        UdtFromFomObject = 18,
        UaMethodInputStruct = 19,
        UaMethodOutputStructFromUdt = 20,
        StandardSystemBlockFromId = 21,
        Action = 22,
        UaConnectionParams = 23,
        ArrayWithPDULength = 24,
        ArrayWithPDUCodedLength = 25,
        ArrayWithPDUUserDataLength = 26,
        OpcUaDiagnosticMultiInstance = 27,
        UaMethodDiagnosticOutputStruct = 28,
        Data_In_FromOpcUaSafetyProviderInput = 29,
        Data_In_FromOpcUaSafetyProviderOutput = 30,
        UaSapiOutUdt = 31,
        UaSapiInUdt = 32,
        UaResponseSPDU = 33,
        UaStrailerStruct = 34,
        UaRequestSPDU = 35,
        GuidFromObject = 36,
        CodedStructFromStruct = 37,
        MethodSignalsStruct = 38
    }
}
