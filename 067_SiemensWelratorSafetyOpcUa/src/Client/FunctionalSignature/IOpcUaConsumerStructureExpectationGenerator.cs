/*
 * Generates structure expectations for one consumer beneath a given parent container element, for
 * a given safety system version string.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal interface IOpcUaConsumerStructureExpectationGenerator
    {
        void GenerateForOpcUaConsumer(IContainerFunctionalElement parentElement, IFOpcUaConsumer opcUaConsumer, string safetySystemVersion);
    }
}
