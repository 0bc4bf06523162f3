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
      OpcUaConsumerResponse
   }
}
