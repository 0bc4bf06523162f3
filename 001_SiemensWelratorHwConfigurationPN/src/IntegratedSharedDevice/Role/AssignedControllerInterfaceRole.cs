/*
 * Holds the id of an assigned controller interface, set once by the constructor with no null
 * check.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class AssignedControllerInterfaceRole : IAssignedControllerInterfaceRole
    {
        public string ControllerInterfaceId { get; }

        public AssignedControllerInterfaceRole(string id)
        {
            ControllerInterfaceId = id;
        }
    }
}
