/*
 * Hands out expectation data for each code block. The data must be supplied through Initialize
 * before GetExpectations is called. Finish drops the data and puts the broker back into its
 * uninitialized state.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.CompileSignature {
    using System;

    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
    using Siemens.Welrator.Safety.Interface.FOM;

    class CompileSignatureInformationBroker : ICompileSignatureInformationBroker {
        private ICompileSignatureExpectationData m_CompileSignatureExpectationData;
        private bool m_Initialized;

        public ICodeBlockExpectationData GetExpectations(IFCodeBlock codeBlock) {
            // Calls made before Initialize, or after Finish, fail here and do not read the field.
            if(!m_Initialized) {
                throw new InvalidOperationException(
                    "The CompileSignatureInformationBroker has to be initialized first. Call initialize.");
            }

            // The lookup goes through the expectation data's indexer, keyed by the code block.
            return m_CompileSignatureExpectationData[codeBlock];
        }

        public void Initialize(ICompileSignatureExpectationData compileSignatureExpectationData) {
            m_Initialized = true;
            this.m_CompileSignatureExpectationData = compileSignatureExpectationData
                                                     ?? throw new ArgumentNullException(
                                                         nameof(compileSignatureExpectationData));
        }

        public void Finish() {
            // After this call, GetExpectations throws again until Initialize supplies new data.
            this.m_CompileSignatureExpectationData = null;
            m_Initialized = false;
        }
    }
}
