/*
 * Exposes a local code template whose filtered content can be reset.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface ICodeTemplateExtendable
   {
      CodeTemplate LocalCodeContent { get; }
      void ResetFilteredLocalContent();
   }
}
