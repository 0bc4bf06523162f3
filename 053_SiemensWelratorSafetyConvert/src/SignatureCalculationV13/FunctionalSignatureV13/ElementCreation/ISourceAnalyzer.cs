/*
 * Analyzes the source and returns the functional element tree of the F program. It is disposable,
 * so callers dispose it after use.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface ISourceAnalyzer : System.IDisposable
    {
        IFProgramFETree AnalyzeAndTransformSource();
    }
}
