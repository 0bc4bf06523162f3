/*
 * Declares lookups into driver block templates: a block by type or channel name, and within a
 * block its template mappings, the template name for a target block and system version, and a code
 * template by name.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;

   internal interface IDriverTemplateAccess
   {
      BlockTemplate GetBlockByType(BlockType blockType);

      BlockTemplate GetChannelBlockByName(string name);

      IEnumerable<TemplateMapping> GetTemplateMappings(BlockTemplate block, DirectionType directionType, TargetBlocks targetBlock, string criteria, string safetySystemVersion);

      string GetTemplateNameForTargetBlock(BlockTemplate block, TargetBlocks targetBlock, string safetySystemVersion);

      CodeTemplate GetTemplateByName(BlockTemplate block, string name);
   }
}
