/*
 * Sets the failsafe program's overall signature to zero. This happens only on a failsafe CPU of
 * the Plus type whose program already has compilation info; in every other case Run returns
 * without a change.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class ResetOverallSignatureTask : BaseConvertTask<MainConvertContext>
    {
        public override void Run()
        {
            if (!Context.IsFCpu)
            {
                return;
            }

            IFCpu fCpu = Context.FCpu;
            if (!fCpu.TypeInformation.IsPlus)
            {
                return;
            }

            IFProgram fProgram = fCpu.FailsafeProgram;
            if (!fProgram.HasCompilationInfo)
            {
                return;
            }

            fProgram.OverallSignature = 0u;
        }
    }
}
