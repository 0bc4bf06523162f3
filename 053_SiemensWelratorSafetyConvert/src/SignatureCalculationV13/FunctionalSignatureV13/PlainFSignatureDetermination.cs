/*
 * Sets up the plain signature determination with two determiner factories, one for the functional
 * signature and one for the system signature. The system factory reuses the tree produced by the
 * functional run, so FunctionalSignature has to be determined first.
 */
using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Responsible for determination of the plain functional signatures.
    /// </summary>
    internal class PlainFSignatureDetermination : BaseSignatureDetermination
    {
        private IPlainFunctionalSignatureBlFactory BlFactory
        {
            get { return (IPlainFunctionalSignatureBlFactory)m_BlFactory; }
        }

        internal PlainFSignatureDetermination(IPlainFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            bool persistSignatures,
            bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, debugMode)
        {
            // The system lambda reads m_FProgramFeTree when it is invoked. If FunctionalSignature
            // has not run first, that field is null and the PlainSystemSignatureDeterminer
            // constructor throws ArgumentNullException. persistSignatures and debugMode are
            // captured from this constructor's arguments.
            m_Determiners = new System.Collections.Generic.Dictionary<FSignatureTypeGroup, Func<ISignatureDeterminer>>()
            {
                {FSignatureTypeGroup.FunctionalSignature, () => new PlainFunctionalSignatureDeterminer(BlFactory, FCpu, SourceAnalyzer, persistSignatures, debugMode)},
                {FSignatureTypeGroup.SystemSignature, () => new PlainSystemSignatureDeterminer(BlFactory, FCpu, SourceAnalyzer, m_FProgramFeTree, debugMode)}
            };
        }
    }
}
