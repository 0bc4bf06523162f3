using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy
{
    /// <summary>The data of a virtual PROFINET device of an upload proxy.</summary>
    public class VirtualDevicePN
    {
        /// <summary>The subnet the device's node is on.</summary>
        public ICoreObject Subnet { get; set; }

        public int PnStationNumber { get; set; }

        public PnIDeviceModel ModelType { get; set; }

        /// <summary>The IP address of the device's node.</summary>
        public long PnIPAddress { get; set; }

        public uint PnPdevParametrizationDecentral { get; set; }

        /// <summary>The objects the finalize of the proxy handles.</summary>
        public List<ObjectId> ObjectsToFinalize { get; set; }
    }
}
