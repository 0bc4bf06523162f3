using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class PortSID : SubmoduleSID, IPortSID
    {
        public PortSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {

        }

        /// <summary>
        /// The container of the core object is tried first, then its parent, then the interface
        /// link; the first result that wraps to an interface submodule wins.
        /// </summary>
        public IInterfaceSubmoduleSID InterfaceSubmodule
        { 
            get
            {
                // for a <see cref="PortSubmodule"/>, the direct parent is the ICommunicationsProcessor (e.g. the calratia submodule) and not the <see cref="InterfaceSubmodule"/>
                // -> through the CoreObject parent, we find the correct InterfaceSubmodule
                return DomainObjectFactorySID.Create<IInterfaceSubmoduleSID>(NavigationUtilities.GetContainer(this.CoreObject) ?? this.CoreObject.GetParent()) ?? GetLinkedObject<IInterfaceSubmoduleSID>(DeviceItemData.Interface);
            }
        }
    }
}
