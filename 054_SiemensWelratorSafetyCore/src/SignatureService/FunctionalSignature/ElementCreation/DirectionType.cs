namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   /// <summary>
   /// Data direction of a cover block.
   /// </summary>
   public enum DirectionType
   {
      AllIn,
      AllOut,
      SingleDirectionIn,
      SingleDirectionOut,
      BiDirectionIn,
      BiDirectionOut,
      Undefined,
      // 067's OPC UA covers: the provider's and the consumer response's cover are output covers (the block template
      // data give the provider SingleDirectionOut), the consumer's request cover the source block of the request.
      Output = SingleDirectionOut,
      SrcBlock = SingleDirectionOut,
   }
}
