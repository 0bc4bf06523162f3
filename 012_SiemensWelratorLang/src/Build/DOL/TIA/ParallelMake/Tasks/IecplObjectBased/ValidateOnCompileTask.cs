/*
 * Validates an IECPL object for compile, first without feedback and, only when that fails, a
 * second time with the object's compile logger so the messages get logged; the result carries the
 * first validation's outcome and never aborts the make.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.IecplObjectBased
{
    internal class ValidateOnCompileTask : IIecplObjectBasedMakeTask
    {
        public int Priority => 1;

        public MakeTaskResult Execute(PlcLanguages.BlockLogic.IIECPLObject iecplObject, IMakeContext context)
        {
            var validationResult = iecplObject.BuildInfo.ValidateOnCompile((IFeedbackContext)null, false);
            if (!validationResult)
            {
                var compileLogger = context.Logger.GetOrCreateCompileLogger(iecplObject.Name);
                iecplObject.BuildInfo.ValidateOnCompile((IFeedbackContext)compileLogger, false);
            }
            return new MakeTaskResult { Success = validationResult, AbortMake = false };
        }
    }
}
