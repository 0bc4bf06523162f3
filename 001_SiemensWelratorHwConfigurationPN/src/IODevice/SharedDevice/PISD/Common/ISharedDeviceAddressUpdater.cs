/*
 * Updates a module's addresses in a given rewire-tags mode, and refreshes Laddr constant tags from
 * a shared IO assignment. One method takes an IConfigBase and the other an ICoreObject.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Common
{
    internal interface ISharedDeviceAddressUpdater
    {
        void UpdateLaddrConstantTags(IConfigBase module, SharedIoAssignment assignment);

        void UpdateAddresses(ICoreObject module, RewireTagsMode rewireTagsMode);
    }
}
