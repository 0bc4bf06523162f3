namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Manages the steps to create a functional signature for a given coded source tree.
    /// </summary>
    internal class CodedFSignatureDetermination : BaseSignatureDetermination
    {
        /// <summary>
        /// Gets the specific bl factory.
        /// </summary>
        private ICodedFunctionalSignatureBlFactory BlFactory => (ICodedFunctionalSignatureBlFactory)m_BlFactory;

        /// <summary>
        /// Gets the coded tree.
        /// Note: For recurring calls the tree must not be changed.
        /// </summary>
        private ICodedTree CodedTree { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodedFSignatureDetermination"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        /// <param name="failsafeDevSetting">The failsafe dev setting.</param>
        /// <param name="fSignatureVersion">Flag defines which version of functional signatures shall be computed. </param>
        /// <exception cref="System.ArgumentNullException">if arguments are invalid</exception>
        internal CodedFSignatureDetermination(
            ICodedFunctionalSignatureBlFactory blFactory,
            ISourceAnalyzer sourceAnalyzer,
            ICodedTree codedTree,
            bool debugMode,
            IFailsafeDevSetting failsafeDevSetting,
            FunctionalSignatureVersion fSignatureVersion = FunctionalSignatureVersion.V2)
            : base(blFactory, codedTree.FCpu, sourceAnalyzer, debugMode, failsafeDevSetting, fSignatureVersion)
        {
            // CodedTree is get-only, so every determiner built by this instance works on the same
            // coded tree.
            CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
            // The lambdas read m_FProgramFeTree when invoked, not now. The system signature
            // determiner throws InvalidOperationException if no earlier DetermineSignature call on
            // this instance has left a tree. The functional and compile signature determiners get
            // no tree, so they analyze the source again on every call.
            m_Determiners = new Dictionary<FSignatureTypeGroup, Func<ISignatureDeterminer>>
                            {
                                {
                                    FSignatureTypeGroup.FunctionalSignature, ()
                                        => new CodedFunctionalSignatureDeterminer(
                                            BlFactory,
                                            FCpu,
                                            SourceAnalyzer,
                                            CodedTree,
                                            debugMode)
                                },
                                {
                                    FSignatureTypeGroup.SystemSignature, ()
                                        => new CodedSystemSignatureDeterminer(
                                            BlFactory,
                                            FCpu,
                                            SourceAnalyzer,
                                            CodedTree, 
                                            m_FProgramFeTree, 
                                            debugMode)
                                },
                                {
                                    FSignatureTypeGroup.CompileSignature, ()
                                        => new CompileSignatureDeterminer(
                                            BlFactory,
                                            FCpu,
                                            SourceAnalyzer,
                                            CodedTree,
                                            debugMode)
                                }
                            };
        }

        /// <summary>
        /// Returns whether the project was changed and the tree is therefore not up to date
        /// </summary>
        /// <param name="fProgram">The fProgram whose tree to check</param>
        /// <returns>The information whether the tree is up to date or not</returns>
        public override bool IsTreeUpToDate(Interface.FOM.IFProgram fProgram)
        {
            // This always reports up to date, since the coded tree of this instance never changes.
            return true;
        }
    }
}
