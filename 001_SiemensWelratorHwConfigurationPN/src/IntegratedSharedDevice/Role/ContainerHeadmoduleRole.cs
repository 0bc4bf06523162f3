/*
 * Holds the id of the containing headmodule, set once at construction and read-only afterwards.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class ContainerHeadmoduleRole : IContainerHeadmoduleRole
    {
        public string HeadmoduleId { get; }

        public ContainerHeadmoduleRole(string headmoduleId)
        {
            HeadmoduleId = headmoduleId;
        }
    }
}
