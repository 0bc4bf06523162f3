/*
 * Answers template queries over a driver signature template set that is fixed at construction.
 * Block lookups require exactly one match. Mapping queries filter on target block, direction,
 * criteria and safety system version. A name found through GetTemplateNameForTargetBlock can then
 * be passed to GetTemplateByName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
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

        public BlockTemplate GetBlockByType(BlockType blockType)
        {
            return m_DriverSignatureTemplates.BlockTemplates.Single(t => t.Type == blockType);
        }

        public BlockTemplate GetChannelBlockByName(string name)
        {
            return m_DriverSignatureTemplates.BlockTemplates.Single(
                t => t.Type == BlockType.ChannelDriver && t.Name == name);
        }

        /// <summary>
        /// A mapping passes when its target block matches and the direction, criteria and version
        /// checks below all hold; Where defers the filtering until the result is enumerated.
        /// </summary>
        public IEnumerable<TemplateMapping> GetTemplateMappings(BlockTemplate block, DirectionType directionType, TargetBlocks targetBlock, string criteria, string safetySystemVersion)
        {
            return block.TemplateMappings.Where(x => x.TargetBlock == targetBlock && CheckDirection(x.Direction, directionType) && x.TargetBlock == targetBlock &&  CheckCriteria(x.Criteria, criteria) && CheckSafetySystemVersion(x.SafetySystemVersion, safetySystemVersion));
        }

        private bool CheckDirection(DirectionType directionType, DirectionType directionTypeExpected)
        {
            return directionType == directionTypeExpected || MatchesAllDirection(directionType, directionTypeExpected);
        }

        /// <summary>
        /// AllIn in a mapping accepts a requested BiDirectionIn or SingleDirectionIn, and AllOut
        /// accepts the two Out kinds; a requested AllIn matches only a mapping that is itself
        /// AllIn.
        /// </summary>
        private bool MatchesAllDirection(DirectionType directionType, DirectionType directionTypeExpected)
        {
            return (directionType == DirectionType.AllIn && (directionTypeExpected == DirectionType.BiDirectionIn || directionTypeExpected == DirectionType.SingleDirectionIn))
                || (directionType == DirectionType.AllOut && (directionTypeExpected == DirectionType.BiDirectionOut || directionTypeExpected == DirectionType.SingleDirectionOut));
        }

        /// <summary>
        /// A mapping without a version fits every version; otherwise this is a substring test, so a
        /// mapping value of "A;B" accepts a requested "B".
        /// </summary>
        private bool CheckSafetySystemVersion(string safetySystemVersionInxml, string safetySystemVersion)
        {
            if (string.IsNullOrEmpty(safetySystemVersionInxml))
            {
                return true;
            }
            return safetySystemVersionInxml.Contains(safetySystemVersion);
        }

        /// <summary>
        /// Direction and criteria are ignored here, and First throws when no mapping fits.
        /// </summary>
        public string GetTemplateNameForTargetBlock(BlockTemplate block, TargetBlocks targetBlock, string safetySystemVersion)
        {
            return block.TemplateMappings.First(x => x.TargetBlock == targetBlock && CheckSafetySystemVersion(x.SafetySystemVersion, safetySystemVersion)).SourceTemplate;
        }

        /// <summary>
        /// Returns the Clone result of the single template with that name, not the stored
        /// reference; Single throws if the name is missing or repeated.
        /// </summary>
        public CodeTemplate GetTemplateByName(BlockTemplate block, string name)
        {
            return (CodeTemplate) block.CodeTemplates.Single(t => t.Name == name).Clone();
        }

        /// <summary>
        /// An empty requested expression matches any mapping; otherwise the mapping's criteria must
        /// contain it, and a null criteria fails.
        /// </summary>
        private bool CheckCriteria(string criteria, string expr)
        {
            return string.IsNullOrEmpty(expr) || (criteria?.Contains(expr) ?? false);
        }
    }
}
