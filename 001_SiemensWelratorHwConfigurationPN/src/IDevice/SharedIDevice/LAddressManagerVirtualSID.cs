using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// The <see cref="AddressManagerTypes.Virtual"/> <see cref="ILAddressManagerSID"/> implementation.
    /// </summary>
    /// <remarks>
    /// <para>Currently doesn't implement any additional methods/properties, but helps to improve the usability.</para>
    /// <para>The main purpose is to provide an SID-aware type to support down-casting.</para>
    /// </remarks>
    internal class LAddressManagerVirtualSID : LAddressManagerSID, ILAddressManagerVirtualSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LAddressManagerVirtualSID" /> class
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        public LAddressManagerVirtualSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig, AddressManagerTypes.Virtual)
        {

        }
    }
}
