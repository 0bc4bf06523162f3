/*
 * Declares the lookups used to read driver signature templates: find a block by type or channel
 * name, filter its mappings, resolve a template name, and fetch a code template.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal interface IDriverTemplateAccess
    {
        BlockTemplate GetBlockByType(BlockType blockType);
        BlockTemplate GetChannelBlockByName(string name);
        IEnumerable<TemplateMapping> GetTemplateMappings(BlockTemplate block, DirectionType directionType, TargetBlocks targetBlock, string criteria, string safetySystemVersion);
        string GetTemplateNameForTargetBlock(BlockTemplate block, TargetBlocks targetBlock, string safetySystemVersion);
        CodeTemplate GetTemplateByName(BlockTemplate block, string name);
    }
}
