/*
 * Declares writing of calculated signatures from a program functional-element tree to its
 * IFProgram, with functional and system signatures stored by separate calls and a reset that needs
 * only the program.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal interface IFSignatureWriter
    {
        void StoreCalculatedFunctionalSignatures(IFProgram fProgram, IFProgramFETree fProgramFeTree);
        void StoreCalculatedSystemSignature(IFProgram fProgram, IFProgramFETree fProgramFeTree);
        void ResetStoredSignatures(IFProgram fProgram);
    }
}
