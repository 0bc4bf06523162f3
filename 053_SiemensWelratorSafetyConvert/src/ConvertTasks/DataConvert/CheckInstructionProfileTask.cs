/*
 * Logs an error during conversion when the CPU's project common folder holds an instruction
 * profile. The message is logged by its key Err_DeleteInstructionProfile, and the task changes no
 * project data itself.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.Model.Converter;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class CheckInstructionProfileTask : BaseConvertTask<MainConvertContext>
    {
        public override void Run()
        {
            CheckInstructionProfiles(Context.Cpu);
        }

        private void CheckInstructionProfiles(IUnspecificCpu cpu)
        {
            if (cpu.ProjectCommonFolder.HasInstructionProfile)
            {
                Context.Log.LogMessage(MessageSeverity.Error, "Err_DeleteInstructionProfile");
            }
        }
    }
}
