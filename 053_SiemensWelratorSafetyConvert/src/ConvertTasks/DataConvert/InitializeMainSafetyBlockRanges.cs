/*
 * Builds the user action that calculates the safety main block ranges for the context's F-CPU and
 * executes it at once with Do; unlike the other tasks here, Run checks neither IsFCpu nor IsPlus
 * first.
 */
using System;
using Siemens.Welrator.Safety.Interface.UserAction;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class InitializeMainSafetyBlockRanges : BaseConvertTask<MainConvertContext>
    {
        private readonly ICoreUserActionService m_CoreUserActionService;


        public InitializeMainSafetyBlockRanges(ICoreUserActionService coreUserActionService)
        {
            if (coreUserActionService == null) throw new ArgumentNullException("coreUserActionService");

            m_CoreUserActionService = coreUserActionService;

        }


        public override void Run()
        {
            m_CoreUserActionService.CreateCalculateSafetyMainBlockRangesUserAction(Context.FCpu).Do();
        }
    }
}
