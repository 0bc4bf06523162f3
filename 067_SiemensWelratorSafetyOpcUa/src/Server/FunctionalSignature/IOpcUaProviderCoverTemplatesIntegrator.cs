/*
 * Merges cover templates and UDT member declarations into a target CodeTemplate for a given target
 * block. Block details are read through an IOpcUaProviderCoverBlockInfoAccessor.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal interface
    IOpcUaProviderCoverTemplatesIntegrator
  {
    /// <summary>
    /// Only this method takes the safety system version. IntegrateUdtMembers takes the other inputs
    /// in a different order, with the target block first.
    /// </summary>
    void IntegrateCoverTemplates(CodeTemplate targetTemplate, Core.SignatureService.FunctionalSignature.ElementCreation.TargetBlocks targetBlock, IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor, string safetySystemVersion);

    /// <summary>
    /// Adds the UDT member declarations. Needed by FlxWriter.
    /// </summary>
    void IntegrateUdtMembers(Core.SignatureService.FunctionalSignature.ElementCreation.TargetBlocks targetBlock, CodeTemplate targetTemplate, IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor);
  }
}
