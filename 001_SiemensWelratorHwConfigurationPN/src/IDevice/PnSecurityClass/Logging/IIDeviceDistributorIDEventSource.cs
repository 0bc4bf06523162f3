/*
 * Declares two change events, one for the distributor ID and one for its use flag, each carrying
 * identifying device strings and the new value as text.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.Logging
{
    internal interface IIDeviceDistributorIDEventSource
    {
        void DistributorIDChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId,
            string newValue);

        void UseDistributorIDChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId,
            string newValue);
    }
}
