/*
 * Entry point for ident statistics. AnalyzeTarget gathers the code blocks, data blocks and user
 * types linked to a target and feeds each into one shared IdentStatisticsResult. AnalyzeBlock
 * builds a result for a single block, and the result object does the per-block analysis.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
using Siemens.Welrator.Lang.Model.Blocks;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    [ExcludeFromCodeCoverage]
    public class IdentStatisticsAnalyzer : DlcBase, IIdentStatisticsAnalyzer
    {
        #region IIdentStatisticsAnalyzer Members

        public IIdentStatisticsResult AnalyzeTarget(ICoreObject target)
        {
            // A null target throws before any block is touched.
            if (target == null) { throw new System.ArgumentNullException(); }
            IdentStatisticsResult results = new IdentStatisticsResult();

            foreach (ICoreObject block in GetBlocks(target))
            {
                results.AnalyzeBlock(block);
            }

            return results;
        }

        /// <summary>
        /// Returns a fresh result that holds only this block.
        /// </summary>
        public IIdentStatisticsResult AnalyzeBlock(ICoreObject block)
        {
            IdentStatisticsResult results = new IdentStatisticsResult();
            results.AnalyzeBlock(block);
            return results;
        }

        #endregion

        #region Private and protected Methods

        private IEnumerable<ICoreObject> GetBlocks(ICoreObject target)
        {
            IObjectTypeInfo[] blockTypes = GetBlockTypes(target.Context);

            // The linked collection stays open while the caller iterates and is disposed when the
            // loop completes or is left early. If it lists a block twice,
            // IdentStatisticsResult.AnalyzeBlock throws for the second occurrence.
            using (ICoreObjectCollection blocksColl = target.TryGetLinkedObjects(TargetData.InverseTarget, blockTypes, GetLinkedObjectsFlags.OnlyIeComponentsLinkNeed))
            {
                foreach (ICoreObject block in blocksColl)
                {
                    yield return block;
                }
            }
        }

        /// <summary>
        /// Resolves the three block kinds from the context's metadata; a null context throws
        /// ArgumentNullException.
        /// </summary>
        protected IObjectTypeInfo[] GetBlockTypes(ICoreContext context)
        {
            if (context == null) { throw new System.ArgumentNullException("context"); }
            return new IObjectTypeInfo[]
            {
                context.Meta.GetObjectType(CodeBlockData.FullName),
                context.Meta.GetObjectType(DataBlockData.FullName),
                context.Meta.GetObjectType(UserTypeData.FullName)
            };
        }

        #endregion
    }
}
