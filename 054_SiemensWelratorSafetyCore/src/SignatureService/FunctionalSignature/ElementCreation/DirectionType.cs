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
      Undefined
   }
}
