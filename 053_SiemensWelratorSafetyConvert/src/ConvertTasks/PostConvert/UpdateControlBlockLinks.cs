/*
 * Links the failsafe info object of a Plus F-CPU to specific control blocks used by its F-program.
 * Each used F-block is matched by exact name against five fixed names, and a match adds a link of
 * the matching relation from the CPU model's failsafe info core to that block's core object.
 */
using Siemens.Automation.ObjectFrame.Link;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
	internal class UpdateControlBlockLinks : BaseConvertTask<MainConvertContext>
	{
		public override void Run()
		{
			if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
			{
				DoUpdateControlBlocks(Context.FCpu);
			}
		}

		private void DoUpdateControlBlocks(IFCpu fCpu)
		{
			var failsafeInfoCore = fCpu.CpuModel.FailsafeInfoCore;

			// Blocks whose names match none of the five are skipped, and == compares
			// case-sensitively, so a block named f_ctrl_1 gets no link.
			foreach (var fblock in fCpu.FailsafeProgram.UsedFBlocks)
			{
				if (fblock.Name == "F_CTRL_1")
				{
					failsafeInfoCore.AddLink(Model.FailsafeInfo.FailsafeInfoToControl1CodeBlock, fblock.ExtractEncapsulatedCoreObject());
				}
				else if (fblock.Name == "F_CTRL_2")
				{
					failsafeInfoCore.AddLink(Model.FailsafeInfo.FailsafeInfoToControl2CodeBlock, fblock.ExtractEncapsulatedCoreObject());
				}
				else if (fblock.Name == "F_CTRL_D")
				{
					failsafeInfoCore.AddLink(Model.FailsafeInfo.FailsafeInfoToControlDCodeBlock, fblock.ExtractEncapsulatedCoreObject());
				}
				else if (fblock.Name == "F_CTRL_RT")
				{
					failsafeInfoCore.AddLink(Model.FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock, fblock.ExtractEncapsulatedCoreObject());
				}
				else if (fblock.Name == "F_ET_LI")
				{
					failsafeInfoCore.AddLink(Model.FailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock, fblock.ExtractEncapsulatedCoreObject());
				}
			}
		}
	}
}
