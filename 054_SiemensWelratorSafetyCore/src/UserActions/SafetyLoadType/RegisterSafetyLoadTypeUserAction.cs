/*
 * Registers the failsafe load types with the compile load-type service for the CPU core, for both
 * download and upload, but only on a Plus-type F-CPU that is failsafe capable and has failsafe
 * functionality active.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Core.UserActions.SafetyLoadType
{
    internal class RegisterSafetyLoadTypeUserAction : SafetyLoadTypeUserAction
    {
        public RegisterSafetyLoadTypeUserAction(IFCpu fCpu, ICompileLoadTypeService loadTypeService)
            : base(fCpu, loadTypeService)
        {
        }

        public override void Do()
        {
            if (FCpu.TypeInformation.IsPlus && FCpu.CpuInformation.IsFailsafeCapable && FCpu.CpuInformation.IsFailsafeFunctionalityActive)
            {
                foreach (string loadType in FailsafeLoadTypes)
                {
                    // Only load types reported as not yet listed are registered, so running this
                    // again adds nothing twice.
                    if (!IsFailsafeLoadTypeInLoadTypesList(loadType))
                    {
                        LoadtypeService.RegisterLoadType4Download(CpuCore, loadType);
                        LoadtypeService.RegisterLoadType4Upload(CpuCore, loadType);
                    }
                }
            }
        }
    }
}
