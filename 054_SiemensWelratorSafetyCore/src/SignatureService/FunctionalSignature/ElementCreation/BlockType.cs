namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   /// <summary>
   /// Kinds of driver blocks that have code templates.
   /// </summary>
   public enum BlockType
   {
      CoverIn,
      CoverOut,
      CoverInoutIn,
      CoverInoutOut,
      FOB,
      ChannelDriver,
      QConvert,
      ComCoverRec,
      ComCoverSend,
      OpcUaProvider,
      OpcUaConsumerRequest,
      OpcUaConsumerResponse,
      // 067's names of the OPC UA cover kinds above; the response partner of a request accessor takes a value of its own.
      Cover3000 = OpcUaProvider,
      FB_OPCUA_CONSUMER_REQUEST_COVER = OpcUaConsumerRequest,
      OpcUaConsumerNotificationCover = OpcUaConsumerResponse,
      InstanceOther = 12,
   }
}
