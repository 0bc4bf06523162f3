/*
 * Determines the F-program element tree, returning success and handing the tree back through an
 * out parameter.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    interface ISignatureDeterminer
    {
        bool DetermineSignature(out IFProgramFETree fProgramFeTree);
    }
}
