/*
 * Names target groups with implicit values from PeripheryReceiveIdb at 0 to
 * OpcUaConsumerResponseBlockPostCallDataWirings at 24, each member marked UsedImplicitly. Because
 * values follow position, adding or moving a member changes the value of every member after it.
 */
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  public enum TargetGroup
  {
    [UsedImplicitly]
    PeripheryReceiveIdb,
        [UsedImplicitly]
    VirtualPeripherySendIdbs,
    [UsedImplicitly]
    VirtualCommunicationCoverReceiveBlocks,
    [UsedImplicitly]
    VirtualCommunicationCoverSendBlocks,
    [UsedImplicitly]
    VirtualQConvertContainer,
    [UsedImplicitly]
    VirtualChannelDriverContainer,
    [UsedImplicitly]
    QConvertWirings,
    [UsedImplicitly]
    ChannelWirings,
        [UsedImplicitly]
    ChannelSendWirings,
    [UsedImplicitly]
    VirtualPeripherySendWirings,
    /// <summary>
    /// CommunicationCoverSendBlock is 10 and CommunicationCoverReceiveBlock is 11 here, while
    /// ParameterType gives them 22 and 21, so a numeric cast between the two enums would not keep
    /// the name.
    /// </summary>
    [UsedImplicitly]
    CommunicationCoverSendBlock,
    [UsedImplicitly]
    CommunicationCoverReceiveBlock,
    [UsedImplicitly]
    CommunicationHostBlockPostCallWirings,
    [UsedImplicitly]
    CommunicationDeviceBlockPreCallWirings,
    [UsedImplicitly]
    CommunicationTelegramWirings,
    [UsedImplicitly]
    OpcUaProviderCoverBlocks,
    [UsedImplicitly]
    OpcUaProviderTelegramWirings,
    [UsedImplicitly]
    OpcUaProviderCoverBlockPreCallWirings,
    [UsedImplicitly]
    OpcUaConsumerRequestCoverBlocks,
    [UsedImplicitly]
    OpcUaConsumerRequestCoverBlockPreCallWirings,
    [UsedImplicitly]
    OpcUaConsumerResponseCoverBlocks,
    [UsedImplicitly]
    OpcUaConsumerResponseTelegramWirings,
    [UsedImplicitly]
    OpcUaConsumerResponseCoverBlockPreCallWirings,
    [UsedImplicitly]
    OpcUaConsumerResponseBlockPostCallWirings,
    [UsedImplicitly]
    OpcUaConsumerResponseBlockPostCallDataWirings
    
}
}
