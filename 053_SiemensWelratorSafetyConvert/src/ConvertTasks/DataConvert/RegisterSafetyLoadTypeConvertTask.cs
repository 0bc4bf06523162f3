using System;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.UserAction;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    /// <summary>
    ///  This task is triggered during the migration of a project to ensure that the Safety Load Type is registered.
    /// </summary>
    class RegisterSafetyLoadTypeConvertTask : BaseConvertTask<MainConvertContext>
    {
        private readonly ICoreUserActionService m_CoreUserActionService;

        /// <summary>
        /// Throws ArgumentNullException if the service is null.
        /// </summary>
        public RegisterSafetyLoadTypeConvertTask(ICoreUserActionService coreUserActionService)
        {
            if (coreUserActionService == null)
            {
                throw new ArgumentNullException("coreUserActionService");
            }
            m_CoreUserActionService = coreUserActionService;
        }

        /// <summary>
        /// Only F-CPUs get the load type registered. The user action is created and executed
        /// immediately.
        /// </summary>
        public override void Run()
        {
            if (Context.IsFCpu)
            {
                m_CoreUserActionService.CreateRegisterSafetyLoadTypeUserAction(Context.FCpu).Do();
            }
        }
    }
}
