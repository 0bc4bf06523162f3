/*
 * Pairs a CanHandle test with a Handle step. Handle works on a source element through the shared
 * parser context, and both report their outcome as a bool.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IParserHandler<in TElem, TKey> where TElem : ISourceElement
    {
        bool CanHandle(TElem elem);

        bool Handle(TElem elem, IParserContext<TKey> context);
    }
}
