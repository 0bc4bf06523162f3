/*
 * Functional element that keeps the source element it was made from, typed covariantly as TSource.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IAttributedFunctionalElement<out TSource> : IFunctionalElement where TSource : class, ISourceElement
    {
        TSource SourceData { get; }
    }
}
