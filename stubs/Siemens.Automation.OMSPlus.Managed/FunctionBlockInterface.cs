// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class FunctionBlockInterface, as the PLC languages name it:
// the type information of the interface of a function block.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class FunctionBlockInterface : FirstLevelTypeInfo
    {
    }
}
