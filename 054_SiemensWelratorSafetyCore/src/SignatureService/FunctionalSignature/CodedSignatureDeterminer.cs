namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using System;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Determines functional signatures for a coded source tree.
    /// </summary>
    internal abstract class CodedSignatureDeterminer : BaseSignatureDeterminer
    {
        /// <summary>
        /// Gets the signature writer.
        /// </summary>
        /// <value>
        /// The signature writer.
        /// </value>
        protected IFSignatureWriter SignatureWriter => BlFactory.GetFSignatureWriter();

        /// <summary>
        /// Gets the the specific bl factory.
        /// </summary>
        protected ICodedFunctionalSignatureBlFactory BlFactory =>
            (ICodedFunctionalSignatureBlFactory)m_BlFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodedSignatureDeterminer"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="cpu">The cpu.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        /// <exception cref="System.ArgumentNullException">if arguments are invalid</exception>
        protected CodedSignatureDeterminer(
            ICodedFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            ICodedTree codedTree,
            bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, debugMode)
        {
            // Every coded determiner constructor creates the identification store from the coded
            // tree. A new store is therefore built on each DetermineSignature call of the
            // determination object.
            BlFactory.CreateCodedIdentificationStore(codedTree.CodedIdentification.CodedIdentificationSignatures);
        }
    }
}
