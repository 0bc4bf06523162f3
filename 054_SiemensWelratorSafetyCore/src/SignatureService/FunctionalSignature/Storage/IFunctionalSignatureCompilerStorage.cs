/*
 * Declares per-code-block storage: a ulong is read with GetValueFor, HasValue tests for an entry,
 * writes take a ulong or an IBlockFunctionalElement, and ResetAll takes no key.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal interface IFunctionalSignatureCompilerStorage
    {
        bool HasValue(IFCodeBlock codeBlock);
        ulong GetValueFor(IFCodeBlock codeBlock);
        void SetValueFor(IFCodeBlock codeBlock, ulong value);
        void SetValueFor(IFCodeBlock codeBlock, IBlockFunctionalElement value);
        void ResetAll();
    }
}
