/*
 * Undoes the failsafe load-type registration on the CPU core, removing each listed failsafe load
 * type from both download and upload handling.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Core.UserActions.SafetyLoadType
{
    internal class UnRegisterSafetyLoadTypeUserAction : SafetyLoadTypeUserAction
    {
        public UnRegisterSafetyLoadTypeUserAction(IFCpu fCpu, ICompileLoadTypeService loadTypeService)
            : base(fCpu, loadTypeService)
        {
        }

        public override void Do()
        {
            // Unlike registration, only the Plus check applies here, so removal also runs when
            // failsafe functionality is inactive or unsupported.
            if (FCpu.TypeInformation.IsPlus)
            {
                foreach (string loadType in FailsafeLoadTypes)
                {
                    if (IsFailsafeLoadTypeInLoadTypesList(loadType))
                    {
                        LoadtypeService.UnRegisterLoadType4Download(CpuCore, loadType);
                        LoadtypeService.UnRegisterLoadType4Upload(CpuCore, loadType);
                    }
                }
            }
        }
    }
}
