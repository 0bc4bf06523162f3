// Stands in for the host framework's Siemens.Automation.DomainServices.PEService class VELVOTROLibraryServiceInternal, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.PEService
{
    public class VELVOTROLibraryServiceInternal
    {
    }
}
