// Stands in for the host framework's Siemens.Automation.UserProjectManagement.BL.BlockLogic class SimaticClassicMultiNetworkBlockCompilerBase, as the PLC languages name it.
namespace Siemens.Automation.UserProjectManagement.BL.BlockLogic
{
    public class SimaticClassicMultiNetworkBlockCompilerBase
    {
    }
}
