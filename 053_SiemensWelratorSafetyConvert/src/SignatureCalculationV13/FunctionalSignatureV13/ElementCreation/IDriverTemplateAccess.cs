/*
 * Lookup contract over driver templates: blocks by type or channel name, template mappings
 * filtered by direction, target block, criteria and safety system version, template names for a
 * target block, and a template by name.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IDriverTemplateAccess
    {
        BlockTemplate GetBlockByType(BlockType blockType);
        BlockTemplate GetChannelBlockByName(string name);
        IEnumerable<TemplateMapping> GetTemplateMappings(BlockTemplate block, DirectionType directionType, TargetBlocks targetBlock, string criteria, string safetySystemVersion);
        IEnumerable<string> GetTemplateNamesForTargetBlock(BlockTemplate block, TargetBlocks targetBlock);
        CodeTemplate GetTemplateByName(BlockTemplate block, string name);
    }
}
