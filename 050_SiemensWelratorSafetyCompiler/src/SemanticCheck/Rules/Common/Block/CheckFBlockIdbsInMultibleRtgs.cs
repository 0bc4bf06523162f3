/*
 * Supplies the hooks a shared base rule uses to detect instance data blocks present in more than
 * one runtime group. Relevance is limited to plain-role blocks from an integrated or external
 * library. The decision goes to the analyzer for the current runtime group, and the report gives
 * the data block's name.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using static Siemens.Welrator.Safety.Interface.FeedbackMessage;
using FM = Siemens.Welrator.Safety.Interface.FeedbackMessage;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
	/// <summary>
	/// Check if an IDB, which is not allowed to appear in mutliple rtgs, is used by some other rtgs!
	/// </summary>
    class CheckFBlockIdbsInMultibleRtgs : CheckFBlockIdbsInMultibleRtgsBase
	{
        /// <summary>
        /// Blocks of any other origin are not relevant, whatever their role, and neither are
        /// instance-role blocks.
        /// </summary>
        protected override bool IsRelevantFunctionType(IFBlockExtension fBlockExtension)
        {
            return fBlockExtension.Role == BlockMainRole.Plain &&
                   (fBlockExtension.Origin == BlockOrigin.IntegratedLibrary || fBlockExtension.Origin == BlockOrigin.ExternalLibrary);                
        }

	    protected override FM FeedbackMessage
	    {
            get { return FM.SAFETY_BLOCK_USED_REDUNDANTLY; }
	    }

	    protected override IEnumerable<object> GetMessageParameters(IFInstanceDataBlock idb)
	    {
            yield return idb.BlockName;
	    }

	    protected override bool CheckMultipleUsage(IFInstanceDataBlock idb)
	    {
	        // Compares against the runtime group held by the context, so the result depends on
	        // which group is being checked.
	        return Context.Analyzer.IsIdbUsedInOtherRuntimegroups(idb, Context.FRuntimegroup);
	    }
	}
}
