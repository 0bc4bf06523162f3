using Siemens.Automation.Basics;
using System;
using Siemens.Welrator.HwConfiguration.Itf.Subtypes;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions._Ext
{
    /// <summary>
    /// Business Logic Extension for the object class IDevice VirtualSubmodule.
    /// </summary>
    class IntegretadIDeviceVirtualSubmoduleBLExtension
        : DlcBase, NetworksBLExtension.IRuntimeContainerBLExtension
    {     
        /// <summary>
        /// Gets the runtime container of the Slave Interface Module.
        /// </summary>       
        /// <param name="element"> A virtual submodule </param>            
        /// <returns> A CPU object </returns>
        public ICoreObject GetRuntimeContainer(ICoreObject element)
        {
            // Runtime container for a virtual submodule in an I-device.
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }           
            return GetCpu(element);
        }

        /// <summary>
        /// Get the CPU of a virtual submodule.
        /// </summary>
        private ICoreObject GetCpu(ICoreObject virtualSubmodule)
        {
            // Four levels up from the virtual submodule; any missing level gives null rather than
            // an exception.
            return virtualSubmodule?.GetParent()?.GetParent()?.GetParent()?.GetParent();
        }

        /// <summary>
        /// Returns null, so this extension provides no copy for another working context.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }
    }
}
