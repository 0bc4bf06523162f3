/*
 * Creates the plain-signature helpers for one OPC UA consumer as request and response pairs. Both
 * cover block info accessors take the same five inputs, and both structure expectation generators
 * take the same three inputs and share one return type. ResetCalculationRoundtripRelevantInstances
 * is kept apart from the creation methods.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal interface IOpcUaConsumerPlainSystemSignatureFactory
    {

        /// <summary>
        /// Same parameter list as the response variant below. Only the returned accessor type
        /// differs, and it carries a PartnerResponseCoverBlockInfoAccessor property.
        /// </summary>
        IOpcUaConsumerRequestCoverBlockInfoAccessor GetOpcUaConsumerRequestCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock, IFOpcUaConsumer opcUaConsumer);
        IOpcUaConsumerResponseCoverBlockInfoAccessor GetOpcUaConsumerResponseCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock, IFOpcUaConsumer opcUaConsumer);

        /// <summary>
        /// Returns the same interface type as the response variant. Which generator a caller holds
        /// therefore depends only on which method it called.
        /// </summary>
        IOpcUaConsumerStructureExpectationGenerator GetOpcUaConsumerRequestStructureExpectationGenerator(
            IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory,
            IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplate);

        IOpcUaConsumerStructureExpectationGenerator GetOpcUaConsumerResponseStructureExpectationGenerator(
            IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory,
            IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplate);

        void ResetCalculationRoundtripRelevantInstances();
    }
}
