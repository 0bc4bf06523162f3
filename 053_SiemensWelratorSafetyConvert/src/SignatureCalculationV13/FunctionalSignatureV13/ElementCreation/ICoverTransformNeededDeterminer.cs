/*
 * Contract tracking covers per generator: CoverAlreadyHandled asks whether a cover was processed
 * and CoverFinished records it, so callers can avoid handling a cover twice.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface ICoverTransformNeededDeterminer
    {
        bool CoverAlreadyHandled(ICodeExpectationGenerator codedExpectationGenerator, ICoverBlockInfoAccessor coverBlockInfoAccessor);
        void CoverFinished(ICodeExpectationGenerator codedExpectationGenerator, ICoverBlockInfoAccessor coverBlockInfoAccessor);
    }
}
