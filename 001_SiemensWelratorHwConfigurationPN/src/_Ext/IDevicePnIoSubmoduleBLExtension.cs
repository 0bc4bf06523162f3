using Siemens.Automation.Basics;
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Itf.Subtypes;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions._Ext
{
    /// <summary>
    /// Business Logic Extension for the object class IDevicePnIoSubmodule.
    /// </summary>
    internal class IDevicePnIoSubmoduleBLExtension
        : DlcBase, NetworksBLExtension.IRuntimeContainerBLExtension
    {
        /// <summary>
        /// Returns the runtime container of the PnDevice (Device+VirtualModule) (in this case the Module assigned to the Slots Parent).
        /// </summary>
        /// <param name="element">Element whose runtime container should be returned</param>
        /// <returns>Runtime container of the given element</returns>
        public ICoreObject GetRuntimeContainer(ICoreObject element)
        {
            // A null element throws; the container is simply the direct parent.
            if (element == null)
                throw new ArgumentNullException("element");

            return element.GetParent();
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }
    }
}
