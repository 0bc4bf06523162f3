using Siemens.Welrator.Safety.Core.SignatureService.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    /// <summary>
    /// Merges request cover templates into the target template of the given block.
    /// </summary>
    internal interface IOpcUaConsumerRequestCoverTemplatesIntegrator
    {
        /// <summary>
        /// Integrates the OpcUaConsumerDiscrepancyRequest cover templates.
        /// </summary>
        /// <param name="targetTemplate">The target template.</param>
        /// <param name="targetBlock">The target block.</param>
        /// <param name="coverBlockInfoAccessor">The OpcUaConsumerDiscrepancyRequest cover block info.</param>
        void IntegrateCoverTemplates(CodeTemplate targetTemplate, TargetBlocks targetBlock, IOpcUaConsumerRequestCoverBlockInfoAccessor coverBlockInfoAccessor, string safetySystemVersion);

        /// <summary>
        /// Adds the members of the linked data types to the target template.
        /// </summary>
        void IntegrateUdtMembers(TargetBlocks targetBlock,
            CodeTemplate targetTemplate,
            IOpcUaConsumerRequestCoverBlockInfoAccessor coverBlockInfoAccessor);
    }
}
