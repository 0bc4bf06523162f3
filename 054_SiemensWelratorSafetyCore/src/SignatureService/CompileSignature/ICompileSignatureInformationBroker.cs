/*
 * Declares a broker that takes compile signature expectation data in Initialize and answers
 * expectation queries per F-code block, with Finish ending its use. ICompileSignatureService takes
 * the same expectation data type.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.UserKnowHowProtection.UserKnowHowProtectionStorage;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.CompileSignature
{
    internal interface ICompileSignatureInformationBroker
    {
        ICodeBlockExpectationData GetExpectations(IFCodeBlock codeBlock);
        void Initialize(ICompileSignatureExpectationData compileSignatureExpectationData);
        void Finish();
    }
}
