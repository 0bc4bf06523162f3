using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
    /// <summary>
    /// Services for getting and setting distributor id attributes depending on security class support.
    /// </summary>
    internal interface IIDeviceDistributorIDHelper
    {
        /// <summary>
        /// Interface submodule whose distributor id attributes this helper reads and writes.
        /// </summary>
        ICoreObject InterfaceSubmodule { get; }

        /// <summary>
        /// Whether the distributor id is in use.
        /// </summary>
        bool UseDistributorID  {get; set;}

        /// <summary>
        /// The distributor id value; IsValidDistributorID checks candidate values.
        /// </summary>
        string DistributorID { get; set; }

        /// <summary>
        /// Checks if DistributorID is supported.
        /// </summary>
        /// <returns>True if DistributorId is supported.</returns>
        /// <remarks>
        /// Distributor id is supported if isDistributorIDSupported attribute has been readed from gsd
        /// and version of gsd is at least 2.4 and device is an IODevice or PLC which can host sharedDevices.
        /// </remarks>
        bool IsDistributorIDSupported();

        /// <summary>
        /// Determines whether [is valid distributor ID] [the specified id].
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns><c>true</c> if [is valid distributor ID] [the specified id]; otherwise, <c>false</c>.</returns>
        bool IsValidDistributorID(string id);

        /// <summary>
        /// Checks the consistency distributor id attributes are set correctly.
        /// </summary>
        /// <param name="checkData">The check data.</param>
        void CheckConsistencyDistributorIdIsSetCorrectly(ICheckConsistencyMethodData checkData);

        /// <summary>
        /// Gets the distributor ID attributes of originalconfigobject.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <param name="backPackAttributes">The backpack attributes.</param>
        void GetDistributorIDAttributes(IMethodData methodData, IDictionary<long, string> backPackAttributes);

        /// <summary>
        /// Sets the distributor ID attributes of configobject or coreobject.
        /// </summary>
        /// <param name="backPackAttributes">The backpack attributes.</param>
        /// <param name="methodData">The method data.</param>
        void SetDistributorIDAttributes(IDictionary<long, string> backPackAttributes, IMethodData methodData);
    }
}
