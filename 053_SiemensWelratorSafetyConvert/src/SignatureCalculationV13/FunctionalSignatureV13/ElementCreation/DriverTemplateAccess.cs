using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Finds block templates, their mappings and code templates in the driver signature templates.
    /// </summary>
    internal class DriverTemplateAccess : IDriverTemplateAccess
    {
        private readonly IDriverSignatureTemplates m_DriverSignatureTemplates;

        public DriverTemplateAccess(IDriverSignatureTemplates driverSignatureTemplates)
        {
            if (driverSignatureTemplates == null)
            {
                throw new ArgumentNullException(nameof(driverSignatureTemplates));
            }
            m_DriverSignatureTemplates = driverSignatureTemplates;
        }

        /// <summary>
        /// Each block type must appear exactly once, or Single throws.
        /// </summary>
        public BlockTemplate GetBlockByType(BlockType blockType)
        {
            return m_DriverSignatureTemplates.BlockTemplates.Single(t => t.Type == blockType);
        }

        public BlockTemplate GetChannelBlockByName(string name)
        {
            return m_DriverSignatureTemplates.BlockTemplates.Single(
                t => t.Type == BlockType.ChannelDriver && t.Name == name);
        }

        public IEnumerable<TemplateMapping> GetTemplateMappings(BlockTemplate block, DirectionType directionType, TargetBlocks targetBlock, string criteria, string safetySystemVersion)
        {
            return block.TemplateMappings.Where(x => x.TargetBlock == targetBlock && CheckDirection(x.Direction, directionType) && CheckCriteria(x.Criteria, criteria) && CheckSafetySystemVersion(x.SafetySystemVersion, safetySystemVersion));
        }

        /// <summary>
        /// The source template names of every mapping for the target block, in the order of the list.
        /// </summary>
        public IEnumerable<string> GetTemplateNamesForTargetBlock(BlockTemplate block, TargetBlocks targetBlock)
        {
            return block.TemplateMappings.Where(x => x.TargetBlock == targetBlock).Select(x => x.SourceTemplate);
        }

        /// <summary>
        /// Returns a clone so callers can bind the template without altering the shared one held by the block.
        /// </summary>
        public CodeTemplate GetTemplateByName(BlockTemplate block, string name)
        {
            return (CodeTemplate)block.CodeTemplates.Single(t => t.Name == name).Clone();
        }

        /// <summary>
        /// An exact match always counts; AllIn covers both in kinds and AllOut both out kinds.
        /// </summary>
        private bool CheckDirection(DirectionType directionType, DirectionType directionTypeExpected)
        {
            return directionType == directionTypeExpected
                || (directionType == DirectionType.AllIn && (directionTypeExpected == DirectionType.BiDirectionIn || directionTypeExpected == DirectionType.SingleDirectionIn))
                || (directionType == DirectionType.AllOut && (directionTypeExpected == DirectionType.BiDirectionOut || directionTypeExpected == DirectionType.SingleDirectionOut));
        }

        /// <summary>
        /// A mapping with no version applies to every safety system version.
        /// </summary>
        private bool CheckSafetySystemVersion(string safetySystemVersionInXml, string safetySystemVersion)
        {
            return string.IsNullOrEmpty(safetySystemVersionInXml) || safetySystemVersionInXml.Contains(safetySystemVersion);
        }

        /// <summary>
        /// An empty request matches any mapping; a mapping with no criteria matches only an empty request.
        /// </summary>
        private bool CheckCriteria(string criteria, string expr)
        {
            return string.IsNullOrEmpty(expr) || (criteria?.Contains(expr) ?? false);
        }
    }
}
