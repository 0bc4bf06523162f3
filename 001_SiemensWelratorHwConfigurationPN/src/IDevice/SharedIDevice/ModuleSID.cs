using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// A wrapper class around module.
    /// </summary>
    internal class ModuleSID : DeviceItemSID, IModuleSID
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="ModuleSID"/>.
        /// </summary>
        /// <param name="coreOrConfig">The core or config object</param>
        public ModuleSID(CoreOrConfigObject coreOrConfig) :
            base(coreOrConfig)
        {
        }

        /// <summary>
        /// Gets the submodules.
        /// </summary>
        /// <value>The submodules.</value>
        public IEnumerable<ISubmoduleSID> Submodules
        {
            // Only direct elements of submodule type, so nested items below submodules are not
            // listed.
            get { return GetLinkedObjects<ISubmoduleSID>(DeviceItemData.Elements, AttributeValues.DeviceItemTypes.Submodule); }
        }
    }
}
