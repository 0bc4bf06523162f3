/*
 * Merges IO cover content into a target code template for one target block and safety system
 * version: either a cover's templates, or channel content from diverse F-channels and qualifier
 * conversion info.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

   internal interface IIoCoverTemplatesIntegrator
   {
      void IntegrateCoverTemplates(CodeTemplate targetTemplate, TargetBlocks targetBlock, IIoCoverBlockInfoAccessor cover, string safetySystemVersion);

      void IntegrateChannels(TargetBlocks targetBlock, CodeTemplate targetTemplate, IEnumerable<IDiverseFChannel> channels, IEnumerable<QConvertInfo> qualifierConvertInfos, string safetySystemVersion);
   }
}
