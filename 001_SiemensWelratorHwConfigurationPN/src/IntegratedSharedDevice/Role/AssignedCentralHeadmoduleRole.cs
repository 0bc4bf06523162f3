/*
 * Holds the id of an assigned controller headmodule, fixed at construction and stored without a
 * null check.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class AssignedCentralHeadmoduleRole : IAssignedCentralHeadmoduleRole
    {
        public string ControllerHeadModuleId { get; }

        public AssignedCentralHeadmoduleRole(string id)
        {
            ControllerHeadModuleId = id;
        }
    }
}
