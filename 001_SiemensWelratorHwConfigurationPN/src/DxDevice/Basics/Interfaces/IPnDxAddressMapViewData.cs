using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Interface for Viewdata to enhance testability.
    /// </summary>
    internal interface IPnDxAddressMapViewData : IEnumerable< IPnDxAddressMapItem >
    {
        /// <summary>
        /// Adds an object to the end of the <see cref="DxAddressMapping.PnDxAddressMapViewData"/>.
        /// </summary>
        void Add(IPnDxAddressMapItem item);

        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();
    }
}
