namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Manages the steps to create a functional signature for a plain source tree.
    /// </summary>
    internal class PlainFSignatureDetermination : BaseSignatureDetermination
    {
        /// <summary>
        /// Gets the the specific bl factory.
        /// </summary>
        private IPlainFunctionalSignatureBlFactory BlFactory => (IPlainFunctionalSignatureBlFactory)m_BlFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlainFSignatureDetermination"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="cpu">The cpu.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="persistSignatures">if set to <c>true</c> [persist signatures].</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        /// <param name="failsafeDevSetting">The failsafe dev setting.</param>
        /// <param name="fSignatureCompensationService">The functional signatur compensation service.</param>
        /// <param name="fSignatureVersion">Flag defines which version of functional signatures shall be computed. </param>
        /// <exception cref="System.ArgumentNullException">if arguments are invalid</exception>
        internal PlainFSignatureDetermination(
            IPlainFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            bool persistSignatures,
            bool debugMode,
            IFailsafeDevSetting failsafeDevSetting,
            IFSignatureCompensationService fSignatureCompensationService,
            FunctionalSignatureVersion fSignatureVersion = FunctionalSignatureVersion.V2)
            : base(blFactory, cpu, sourceAnalyzer, debugMode, failsafeDevSetting, fSignatureVersion)
        {
            // Every determiner here receives m_FProgramFeTree as it stands at invocation. It is
            // null on the first call, so the source is analyzed then. Later calls reuse the tree
            // left by the previous call instead of analyzing again. Requesting CompileSignature
            // here returns false, because that group has no entry.
            m_Determiners = new Dictionary<FSignatureTypeGroup, Func<ISignatureDeterminer>>
                            {
                                {
                                    FSignatureTypeGroup.FunctionalSignature,
                                    () => new PlainFunctionalSignatureDeterminer(
                                        BlFactory,
                                        FCpu,
                                        SourceAnalyzer,
                                        m_FProgramFeTree,
                                        fSignatureCompensationService,
                                        persistSignatures,
                                        debugMode)
                                },
                                {
                                    FSignatureTypeGroup.SystemSignature, () =>
                                                                         new PlainSystemSignatureDeterminer(
                                                                             BlFactory,
                                                                             FCpu,
                                                                             SourceAnalyzer,
                                                                             m_FProgramFeTree,
                                                                             debugMode)
                                },
                                {
                                    FSignatureTypeGroup.FunctionalSignature64,
                                    () => new PlainCompileSignatureStartValueSignatureDeterminer(
                                        BlFactory,
                                        FCpu,
                                        SourceAnalyzer,
                                        m_FProgramFeTree,
                                        debugMode)
                                }
                            };
        }

        /// <summary>
        /// Returns whether the project was changed and the tree is therefore not up to date
        /// </summary>
        /// <param name="fProgram">The fProgram</param>
        /// <returns>The information whether the tree is up to date or not</returns>
        public override bool IsTreeUpToDate(IFProgram fProgram)
        {
            // The source analyzer given to this class must implement IPlainSourceAnalyzer, or this
            // cast throws InvalidCastException.
            return ((IPlainSourceAnalyzer)SourceAnalyzer).IsTreeUpToDate(fProgram);
        }
    }
}
