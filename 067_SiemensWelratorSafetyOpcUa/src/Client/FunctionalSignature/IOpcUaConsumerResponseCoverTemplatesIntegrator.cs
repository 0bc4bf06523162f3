using Siemens.Welrator.Safety.Core.SignatureService.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    /// <summary>
    /// Merges response cover templates into the target template of the given block.
    /// </summary>
    internal interface IOpcUaConsumerResponseCoverTemplatesIntegrator
    {
        /// <summary>
        /// Integrates the OpcUaConsumerDiscrepancyResponse cover templates.
        /// </summary>
        /// <param name="targetTemplate">The target template.</param>
        /// <param name="targetBlock">The target block.</param>
        /// <param name="coverBlockInfoAccessor">The OpcUaConsumerDiscrepancyResponse cover block info.</param>
        void IntegrateCoverTemplates(CodeTemplate targetTemplate, TargetBlocks targetBlock, IOpcUaConsumerResponseCoverBlockInfoAccessor coverBlockInfoAccessor, string safetySystemVersion);

        /// <summary>
        /// Adds the members of the linked data types to the target template.
        /// </summary>
        void IntegrateUdtMembers(TargetBlocks targetBlock,
            CodeTemplate targetTemplate,
            IOpcUaConsumerResponseCoverBlockInfoAccessor coverBlockInfoAccessor);
    }
}
