using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    using Basics.Utilities;

    /// <summary>
    /// A wrapper class around headmodule
    /// </summary>
    internal class HeadmoduleSID : ModuleSID, IHeadmoduleSID
    {
        /// <summary>
        /// Initializes a new instance of the class <see cref="HeadmoduleSID"/>.
        /// </summary>
        /// <param name="coreOrConfig">The core or config object</param>
        public HeadmoduleSID(CoreOrConfigObject coreOrConfig) :
            base(coreOrConfig)
        {
        }

        /// <summary>
        /// Related slave also know as "connected submodules" for actual hm modules 
        /// with ifs (stored as ldi list for compatiblity reasons)
        /// </summary>
        public IEnumerable<IDeviceItemSID> LogicallyDependentItems
        {
            // Returned as device items, not slaves, as the stored link list holds device items.
            get { return GetLinkedObjects<IDeviceItemSID>(DeviceItemBaseData.LogicallyDependentItems); }
        }

        /// <summary>
        /// Gets the associated interface submodules.
        /// </summary>
        /// <value>The interface submodules.</value>
        public IEnumerable<IInterfaceSubmoduleSID> InterfaceSubmodules
        {
            get { return NavigationUtilities.GetInterfaceSubmodules(CoreObject).FromCoreObjectCollection<IInterfaceSubmoduleSID>(true); }
        }

        /// <summary>
        /// boolean property to check compatibility for headmodule with shared iDevice functionality
        /// </summary>
        public bool IsPisdCapable
        {
            // Reads the expando attribute with default false, so modules lacking it report not
            // capable.
            get { return CoreObject.GetAttribute<bool>("PnIoIntegratedSharedDeviceCapable", typeof(IPersistentExpandoData), false, true).Value; }
        }

        /// <summary>
        /// Gets the leading or if no leading exists, the next not parking item
        /// </summary>
        /// <param name="headmodules"></param>
        /// <returns></returns>
        public static IHeadmoduleSID GetSingleHeadmodule(IEnumerable<IHeadmoduleSID> headmodules)
        {
            // Materialized once since the sequence is indexed and scanned several times.
            var headmoduleArray = headmodules.ToArray();
            var firstHeadmodule = headmoduleArray.FirstOrDefault();
            // Empty input returns null; a single head module is returned without checking
            // redundancy or parking.
            if (headmoduleArray.Length <= 1)
            {
                return firstHeadmodule;
            }

            // The leading redundant partner is read from the first entry only and may be a module
            // outside the given list.
            var headmodule = ((DomainObjectSID)firstHeadmodule).GetLinkedObject<IHeadmoduleSID>(DeviceItemBaseData.LeadingRedundantPartner);
            if (headmodule != null)
            {
                return headmodule;
            }

            // Falls back to the first entry when every head module is at a parking place.
            return headmoduleArray.FirstOrDefault(a => !a.IsAtParkingPlace) ?? firstHeadmodule;
        }

        /// <summary>
        /// Determines whether PNIO shared device is supported by the module.
        /// </summary>
        /// <value>
        /// <c>true</c> if the module supports the PNIO shared device functions; <c>false</c> otherwise.
        /// </value>
        public bool PnIoSharedDeviceSupported
        {
            // Defaults to false when the attribute is absent.
            get { return CoreObject.GetAttribute<bool>("PnIoSharedDeviceSupported", typeof(IPersistentExpandoData), false, true).Value; }
        }
    }
}
