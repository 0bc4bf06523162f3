/*
 * Abstracts an R1 device interface. It can be assigned to a controller interface, tested for any
 * assignment or for one to a given ObjectId, and disconnected; its partner comes from
 * IRedundantPartnerInterface.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    internal interface IR1IoDeviceInterface : IRedundantPartnerInterface
    {
        void AssignTo(IControllerInterface controllerInterface);

        /// <summary>
        /// Returns true if an assignment exists.
        /// </summary>
        /// <returns>True == assigned.</returns>
        bool IsAssigned();

        bool IsAssignedToInterface(ObjectId interfaceId);

        void DropConnection();
    }
}
