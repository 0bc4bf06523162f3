/*
 * Enumerates parameter kinds with implicit values counting from 0, running from DataByteIndex at 0
 * to F_CTRL_BASEID at 49. The four OpcUaProvider...IdbMemberName members reuse the values 33 to 36
 * of the OpcUaProviderIdbMemberName_ members, and Index resumes at 50, so
 * SafetyProviderLevelConfigured ends at 69. Because values follow position, inserting a member
 * before F_CTRL_BASEID shifts every later value, including the shared ones and Index.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  public enum ParameterType
  {
    DataByteIndex,
    QualifierByteIndex,
    QualifierBitIndex,
    Channel,
    QConvert,
    Cover,
    CoverIn,
    CoverOut,
    ReceiveModule,
    SendModule,
    MainSafety,
    MainSafety_C,
    F_CTRLD,
    F_CTRL1,
    F_CTRL2,
    F_ET_LI,
    F_CPU_Communication_RCV,
    F_CPU_Communication_Send,
    F_ACK_OP_Plain,
    F_ACK_OP_Coded,
    F_CTRL_SM,
    CommunicationCoverReceiveBlock,
    CommunicationCoverSendBlock,
    CommunicationDeviceBlock,
    CommunicationHostBlock,
    UdtChild,
    OpcUaProviderCoverBlock,
    OPC_UA_ServerMethodPre,
    OPC_UA_ServerMethodPost,
    OpcUaProviderLibBlock,
    OpcUaProviderUdtChildName,
    OpcUaProviderDataByteIndex,
    OpcUaProviderDataIdb,
    OpcUaProviderIdbMemberName_SafetyData,
    OpcUaProviderIdbMemberName_InputSignals,
    OpcUaProviderIdbMemberName_BaseId,
    OpcUaProviderIdbMemberName_ProviderId,
    OpcUaConsumerRequestCoverBlock,
    OpcUaConsumerRequestLibBlock,
    OpcUaConsumerRequestUdtChildName,
    OpcUaConsumerRequestDataByteIndex,
    OpcUaConsumerRequestDataIdb,
    OpcUaConsumerRequestDataIdbMemberName,
    OpcUaConsumerResponseCoverBlock,
    OpcUaConsumerResponseLibBlock,
    OpcUaConsumerResponseUdtChildName,
    OpcUaConsumerResponseDataByteIndex,
    OpcUaConsumerResponseDataIdb,
    OpcUaConsumerResponseDataIdbMemberName,
    F_CTRL_BASEID,
    // Members the OPC UA parts (067) name that this copy lacked: a spelling of a member it has names that member; the others take the values after the last.
    OpcUaProviderSafetyDataIdbMemberName = OpcUaProviderIdbMemberName_SafetyData,
    /// <summary>
    /// Each of these names compares equal to the member it is set to, so a switch cannot list both
    /// names as separate cases, and Enum.ToString may print either one.
    /// </summary>
    OpcUaProviderInputSignalsIdbMemberName = OpcUaProviderIdbMemberName_InputSignals,
    OpcUaProviderBaseIdIdbMemberName = OpcUaProviderIdbMemberName_BaseId,
    OpcUaProviderProviderIdIdbMemberName = OpcUaProviderIdbMemberName_ProviderId,
    /// <summary>
    /// Index is set explicitly to 50 so that the members after it continue past F_CTRL_BASEID;
    /// counting on from the last shared value, 36, would give 37 and collide with
    /// OpcUaConsumerRequestCoverBlock.
    /// </summary>
    Index = F_CTRL_BASEID + 1,
    OpcUaConsumerDataByteIndex,
    OpcUaConsumerRequestCoverId,
    OpcUaConsumerRequestCoverName,
    OpcUaConsumerRequestDataMemberCrcValue,
    OpcUaConsumerRequestInstanceId,
    OpcUaConsumerResponseCoverId,
    OpcUaConsumerResponseCoverName,
    OpcUaConsumerResponseDataMemberCrcValue,
    OpcUaConsumerResponseInstanceId,
    OpcUaConsumerUdtChildName,
    OpcUaProviderBaseIdConfigured,
    OpcUaProviderCoverName,
    OpcUaProviderDataIdbMemberName,
    OpcUaProviderProviderIdConfigured,
    OpcUaProviderSafetyStructureSignature,
    SafetyBaseIDConfigured,
    SafetyConsumerIDConfigured,
    SafetyProviderIDConfigured,
    SafetyProviderLevelConfigured
    }
}
