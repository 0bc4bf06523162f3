/*
 * Wraps a head module core object and answers two questions about it: whether the shared device
 * utility reports support for it, and which child sits at position number 0, wrapped as a shared
 * module copy aspect.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize.Aspects;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.ActionHandlers.CopyFinalize.Aspect
{
    internal class HeadmoduleCopyAspect: IHeadmoduleCopyAspect
    {
        private readonly ICoreObject m_Headmodule;

        public bool IsSharedDeviceSupported => SharedDeviceUtility.IsSharedDeviceSupported(m_Headmodule);
        public ISharedModuleCopyAspect HeadSubmodule
        {
            get
            {
                var headSubmodule = NavigationUtilities.GetElementByPositionNumber(m_Headmodule, 0);

                // A new wrapper is built on every get, and null is returned when no element exists
                // at position 0.
                return headSubmodule != null ? new SharedModuleCopyAspect(headSubmodule) : null;
            }
        }

        public HeadmoduleCopyAspect(ICoreObject headmodule)
        {
            m_Headmodule = headmodule ?? throw new ArgumentNullException(nameof(headmodule));
        }
    }
}
