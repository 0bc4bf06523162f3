namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using global::System;
    using global::System.Linq;

    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
    using global::Siemens.Welrator.Safety.Interface.FOM;
    using global::Siemens.Welrator.Safety.OpcUa.Base;

    /// <summary>
    ///     This class represents the code structure generator plugin for the ua consumer interface.
    /// </summary>
    internal class OpcUaConsumerSystemCodeStructureExpectationGeneratorPlugin : ISystemCodeStructureExpectationGeneratorPlugin
    {
        /// <summary>
        ///     The ua consumer plain system signature factory.
        /// </summary>
        private readonly IOpcUaConsumerPlainSystemSignatureFactory m_OpcUaConsumerPlainSystemSignatureFactory;

        /// <summary>
        ///     Initializes a new instance of the <see cref="OpcUaConsumerSystemCodeStructureExpectationGeneratorPlugin" /> class.
        /// </summary>
        /// <param name="opcUaConsumerPlainSystemSignatureFactory">The op cua consumer plain system signature factory.</param>
        public OpcUaConsumerSystemCodeStructureExpectationGeneratorPlugin(IOpcUaConsumerPlainSystemSignatureFactory opcUaConsumerPlainSystemSignatureFactory)
        {
            m_OpcUaConsumerPlainSystemSignatureFactory = opcUaConsumerPlainSystemSignatureFactory ?? throw new ArgumentNullException(nameof(opcUaConsumerPlainSystemSignatureFactory));
        }

        /// <summary>
        ///     Generates the structure expectation.
        /// </summary>
        /// <param name="fCpu"> The f CPU.</param>
        /// <param name="functionalSignatureContext"> The functional signature context.</param>
        /// <param name="parentElement"> The parent element.</param>
        /// <param name="driverTemplateAccess"> The driver template access.</param>
        /// <param name="fobCodeTemplate"> The fob code template.</param>
        public void GenerateExpectation(IFCpu fCpu, IPlainFunctionalSignatureExtensionContext functionalSignatureContext, IContainerFunctionalElement parentElement, IDriverTemplateAccess driverTemplateAccess, ICodeTemplateExtendable fobCodeTemplate)
        {
            // Both generators are created once per call and share the factory determiner, so a
            // cover already handled by one generator can be recognised by the other.
            var opcUaConsumerResponseStructureExpectationGenerator = m_OpcUaConsumerPlainSystemSignatureFactory.GetOpcUaConsumerResponseStructureExpectationGenerator(functionalSignatureContext.PlainFunctionalSignatureBlFactory, driverTemplateAccess, fobCodeTemplate);
            var opcUaConsumerRequestStructureExpectationGenerator = m_OpcUaConsumerPlainSystemSignatureFactory.GetOpcUaConsumerRequestStructureExpectationGenerator(functionalSignatureContext.PlainFunctionalSignatureBlFactory, driverTemplateAccess, fobCodeTemplate);
            // Response structures are produced for every used consumer that has a response
            // instance, and this happens before any request structure is produced.
            foreach (var opcUaConsumer in functionalSignatureContext.SourceTreeProvider.CurrentWorkPlainTree.GetClientSupplement().UsedFOpcUaConsumers.Where(t => t.HasResponseInstance))
            {
                opcUaConsumerResponseStructureExpectationGenerator.GenerateForOpcUaConsumer(parentElement, opcUaConsumer, fCpu.FProgramSettings.SafetySystemVersion);
            }

            // A consumer with both instances goes through both loops, first for its response and
            // then for its request.
            foreach (var opcUaConsumer in functionalSignatureContext.SourceTreeProvider.CurrentWorkPlainTree.GetClientSupplement().UsedFOpcUaConsumers.Where(t => t.HasRequestInstance))
            {
                opcUaConsumerRequestStructureExpectationGenerator.GenerateForOpcUaConsumer(parentElement, opcUaConsumer, fCpu.FProgramSettings.SafetySystemVersion);
            }
        }
    }
}
