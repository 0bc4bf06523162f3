/*
 * Holds the id of the containing decentral interface, fixed at construction and stored without a
 * check.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class ContainerDecentralInterfaceRole : IContainerDecentralInterfaceRole
    {
        public string DecentralInterfaceId { get; }

        public ContainerDecentralInterfaceRole(string id)
        {
            DecentralInterfaceId = id;
        }
    }
}
