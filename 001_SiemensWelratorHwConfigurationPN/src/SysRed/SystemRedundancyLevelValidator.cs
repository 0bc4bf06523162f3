/*
 * Exposes redundancy level detection as a DLC. GetRedundancyLevel delegates to
 * RedundancyLevelHelper with the basics facade, which is loaded from the working context when the
 * DLC is attached.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal sealed class SystemRedundancyLevelValidator : DlcBase, ISystemRedundancyLevelValidator
    {
        /// <summary>
        /// Null until PostAttach runs, so calls made before attaching pass a null facade to the
        /// helper.
        /// </summary>
        private IHwcnBasicsFacade m_Facade;

        public RedundancyLevel GetRedundancyLevel(Automation.ObjectFrame.ICoreObject interfaceSubmodule)
        {
            return RedundancyLevelHelper.GetRedundancyLevel(interfaceSubmodule, m_Facade);
        }

        /// <summary>
        /// Creates a new, unattached instance and attaches it to the given context. That runs
        /// PostAttach, which loads its own facade. Returns null when attaching fails and throws on
        /// a null context.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            IDlc workcenterDlc = new SystemRedundancyLevelValidator();
            if (!workcenterDlc.Attach(workingContext))
            {
                return null;
            }
            return workcenterDlc;
        }

        public override void PostAttach()
        {
            base.PostAttach();
            // The as cast leaves the facade null if the loaded DLC does not implement
            // IHwcnBasicsFacade.
            m_Facade = WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
        }
    }
}
