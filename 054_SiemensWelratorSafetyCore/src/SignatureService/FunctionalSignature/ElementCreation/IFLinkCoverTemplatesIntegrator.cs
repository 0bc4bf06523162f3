/*
 * Merges F-link cover content into a target code template for one target block: UDT members from a
 * communication, or cover templates for a safety system version.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Interface.FOM;

   internal interface IFLinkCoverTemplatesIntegrator
   {
      void IntegrateUdtMembers(TargetBlocks targetBlock, CodeTemplate targetTemplate, IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor, IFCommunication communication);

      void IntegrateCoverTemplates(CodeTemplate targetTemplate, TargetBlocks targetBlock, IFLinkCoverBlockInfoAccessor cover, string safetySystemVersion);
   }
}
