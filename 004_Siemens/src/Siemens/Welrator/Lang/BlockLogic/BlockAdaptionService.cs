/*
 * Adapts a block's compile units to changed identifiers in two phases that share one dictionary.
 * PrepareUpdateSource asks each unit to prepare for edit against the invalid identifiers and
 * stores the token it returns. UpdateSource then walks those stored pairs, gives each unit its
 * adapted operand infos with its token, and disposes the token. Prepare must run before update.
 */
namespace Siemens.Welrator.Lang.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.BlockFrame.Logic.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.LAD;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities;

    internal class BlockAdaptionService : AbstractBlockAdaptionService
    {
        public BlockAdaptionService(IIdentConsistencyManager identConsistencyManager, IIECPLObject block) : base(identConsistencyManager, block)
        {
        }

        protected override void PrepareUpdateSource(IBlock block, IList<IdentCheckResult> invalidIdents, IDictionary<ICompileUnit, UpdateForEditToken> compileUnitsAndTokens)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            foreach (var compileUnit in block.CompileUnits)
            {
                var token = compileUnit.PrepareForEdit(invalidIdents);

                // Add throws on a key already present, so the dictionary must not already hold
                // these units.
                compileUnitsAndTokens.Add(compileUnit, token);
            }
        }

        protected override void UpdateSource(IBlock block, IOperandUpdateInfoCollection adaptedIdents, IDictionary<ICompileUnit, UpdateForEditToken> compileUnitsAndTokens, ref bool anythingChanged)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (compileUnitsAndTokens == null)
            {
                throw new ArgumentNullException(nameof(compileUnitsAndTokens));
            }

            foreach (var compileUnitAndToken in compileUnitsAndTokens)
            {
                var compileUnit = compileUnitAndToken.Key;
                // The using disposes each token after its update, even if UpdateForEdit throws.
                using (var token = compileUnitAndToken.Value)
                {
                    // A unit with no entry under its RefID is still updated, with an empty array.
                    var identUpdateInfos = adaptedIdents.TryGetValue(compileUnit.RefID, out var adapted) ? adapted : new List<OperandUpdateInfo>();
                    // The |= keeps the flag true once any unit reports a change. For example,
                    // results false, true, false leave it true.
                    anythingChanged |= compileUnit.UpdateForEdit(identUpdateInfos.ToArray(), token);
                }
            }
        }
    }
}
