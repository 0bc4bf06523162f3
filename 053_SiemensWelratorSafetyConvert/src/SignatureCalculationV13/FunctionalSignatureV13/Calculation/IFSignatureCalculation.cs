/*
 * Entry point contract with two passes over an F-program element tree, one for the program
 * signature and one for the system signature, each scoped to a type group and returning success.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignatureCalculation
    {
        bool CalculateFProgramFSignature(IFProgramFETree tree, FSignatureTypeGroup fSignatureTypeGroup);
        bool CalculateSystemFSignature(IFProgramFETree tree, FSignatureTypeGroup fSignatureTypeGroup);
    }
}
