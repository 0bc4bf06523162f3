// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement enum ProductType, as the PLC
// languages name it: the kind of an installed product the product version service is asked for.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public enum ProductType
    {
        Professional,
    }
}
