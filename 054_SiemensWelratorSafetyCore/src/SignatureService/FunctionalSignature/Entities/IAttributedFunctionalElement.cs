/*
 * Functional element exposing source data that is typed covariantly as a class implementing
 * ISourceElement.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal interface IAttributedFunctionalElement<out TSource> : IFunctionalElement where TSource : class, ISourceElement
  {
    TSource SourceData { get; }
  }
}
