using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// A wrapper class around control target.
    /// </summary>
    internal class ControllerTargetSID : ModuleSID, IControllerTargetSID
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="ControllerTargetSID"/>.
        /// </summary>
        /// <param name="coreOrConfig">The core or config object</param>
        public ControllerTargetSID(CoreOrConfigObject coreOrConfig) :
            base(coreOrConfig)
        {
        }

        /// <summary>
        /// Gets the associated interface submodules.
        /// </summary>
        /// <value>The interface submodules.</value>
        public IEnumerable<IInterfaceSubmoduleSID> InterfaceSubmodules
        {
            // Only direct elements typed as interface submodules; nested ones are not included.
            get { return GetLinkedObjects<IInterfaceSubmoduleSID>(DeviceItemData.Elements, AttributeValues.DeviceItemTypes.InterfaceSubmodule); }
        }

        /// <summary>
        /// Gets the profinet interface submodules.
        /// </summary>
        /// <value>The profinet interface submodules.</value>
        public IEnumerable<IInterfaceSubmoduleSID> PnInterfaceSubmodules
        {
            // Filters lazily on each enumeration.
            get { return InterfaceSubmodules.Where(a => a.IsPnInterfaceSubmodule); }
        }

        /// <summary>
        /// Gets a value indicating whether [is target supporting integrated shared device].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is target supporting integrated shared device]; otherwise, <c>false</c>.
        /// </value>
        public bool IsTargetSupportingIntegratedSharedDevice
        {
            // Same attribute as the head module's IsPisdCapable, defaulting to false when absent.
            get { return CoreObject.GetAttribute<bool>("PnIoIntegratedSharedDeviceCapable", typeof(IPersistentExpandoData), false, true).Value; }
        }
    }
}
