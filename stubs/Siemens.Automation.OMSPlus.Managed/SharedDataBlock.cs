// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class SharedDataBlock, as the PLC languages name it:
// the type information of a global (shared) data block.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class SharedDataBlock : FirstLevelTypeInfo
    {
    }
}
