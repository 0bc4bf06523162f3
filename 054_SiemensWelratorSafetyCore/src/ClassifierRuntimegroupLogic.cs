/*
 * Locates the main safety block of a runtime group on a controller and lists a controller's
 * runtime groups, both through a failsafe CPU wrapper created from the controller object.
 * GetMainSafety resolves its blocks finder from the registration made in OnPostAttach, so that
 * hook must have run before the first lookup.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core
{
    internal class ClassifierRuntimegroupLogic : AbstractDlc, IClassifierRuntimegroupLogic
    {
        #region Construction
        private ClassifierRuntimegroupLogic() { }
        #endregion

        #region IClassifierRuntimegroupLogic Members

        protected override void OnPostAttach()
        {
            // Registers the blocks finder under its string key; GetMainSafety resolves it from
            // there on every call.
            Register<IBlocksFinder>("Siemens.Simatic.Safety.Core.BlocksFinder");
        }

        public ICoreObject GetMainSafety(ICoreObject controllerTarget, IFRuntimegroup rtg)
        {
            if (rtg == null)
            {
                throw new ArgumentNullException("rtg");
            }

            ICoreObject mainITCoreObject = null;

            IFCpu fCpu;
            // The return value is not checked; a failed creation shows up below as fCpu being
            // null.
            FailsafeObjectFactory.TryCreate(controllerTarget, out fCpu);

            if (fCpu != null && fCpu.IsValid && rtg != null && rtg.IsValid)
            {
                IFBlock fSourceBlock = Resolve<IBlocksFinder>().GetMainSafety(fCpu, rtg);

                if (fSourceBlock != null)
                {
                    mainITCoreObject = fSourceBlock.ExtractEncapsulatedCoreObject();
                }
            }

            // Null when the CPU or runtime group is missing or invalid, or when no main safety
            // block is found.
            return mainITCoreObject;

        }

        public List<IFRuntimegroup> GetRuntimegroups(ICoreObject controllerTarget)
        {
            List<IFRuntimegroup> Runtimegroups = new List<IFRuntimegroup>();

            IFCpu fCpu;
            // If no failsafe CPU can be created, the empty list is returned rather than null.
            if (FailsafeObjectFactory.TryCreate(controllerTarget, out fCpu))
            {
                foreach (IFRuntimegroup Runtimegroup in fCpu.FailsafeProgram.Runtimegroups)
                {
                    Runtimegroups.Add(Runtimegroup);
                }
            }
            return Runtimegroups;
        }
        #endregion
    }
}
