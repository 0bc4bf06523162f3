/*
 * Abstracts a controller interface for assignment: its ObjectId, its redundancy and CP flags, a
 * pairing test against another controller interface, and assigning a device connector to it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    internal interface IControllerInterface : IRedundantPartnerInterface
    {
        bool HasRedundantPair { get; }

        ObjectId Id { get; }

        bool IsRedundantPartner { get; }

        bool IsCp { get; }

        bool IsRedundantpairOf(IControllerInterface controllerInterface);

        void AssignDevice(IIoDeviceConnector connector);
    }
}
