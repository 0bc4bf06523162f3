using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Interface for CreateDirectDataChangeType operations
    /// </summary>
    public interface IAcfPnDxIOCommunicationContextDeviceItem : IAcf
    {
        /// <summary>
        /// Creates a new configured DXConnection - all requiered settings are passed as parameters.
        /// Returns the index of the corresponding dxconnection
        /// </summary>
        /// <param name="dxNameVersion">the Name and Version of the DXConnection which should be created</param>
        int CreateDirectDataExchange(NameVersion dxNameVersion, IConfigBase receiverDeviceItem, IConfigBase senderDeviceItem, long flags);
    }
}
