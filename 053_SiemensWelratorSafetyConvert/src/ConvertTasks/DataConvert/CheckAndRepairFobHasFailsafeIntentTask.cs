/*
 * Sets the failsafe intent flag on each Fob block of a plus-type F-CPU that is the safety main
 * caller of some runtime group and does not have the flag yet.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
	internal class CheckAndRepairFobHasFailsafeIntentTask : BaseConvertTask<MainConvertContext>
	{
		public override void Run()
		{
			if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
			{
				HashSet<IFBlock> linkedFobs = GetLinkedFobs(Context.FCpu);

			    foreach (IFBlock fob in Context.FCpu.FailsafeProgram.GetAllFBlocks().Where(t => t.IsFob && !((IFObject) t).HasFailsafeIntent && linkedFobs.Contains(t)))
			    {
			        ((IFObject) fob).HasFailsafeIntent = true;
			    }
			}
		}

	    internal static HashSet<IFBlock> GetLinkedFobs(IFCpu fCpu)
	    {
	        // OfType drops callers that are not IFBlock, and the set holds a block only once even
	        // when several groups share it.
	        return new HashSet<IFBlock>(
	            fCpu.FailsafeProgram.Runtimegroups.Where(t => t.MainBlocks.HasSafetyMainCaller)
	                .Select(t => t.MainBlocks.SafetyMainCaller).OfType<IFBlock>());

	    }

	}
}
