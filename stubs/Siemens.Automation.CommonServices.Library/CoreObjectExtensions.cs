// Stands in for the host framework's Siemens.Automation.CommonServices.Library class CoreObjectExtensions, as the PLC
// languages name it: the library's extensions of core objects (beside the object frame's own CoreObjectExtensions).
namespace Siemens.Automation.CommonServices.Library
{
    public static class CoreObjectExtensions
    {
    }
}
