/*
 * Stores the signatures computed in an F-program element tree, and resets the stored signatures of
 * an F-program.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    interface IFSignatureWriter
    {
        void StoreCalculatedFunctionalSignatures(IFProgramFETree fProgramFeTree);
        void ResetStoredSignatures(IFProgram fProgram);
    }
}
