// Stands in for the host framework's Siemens.Automation.DomainModel class LibraryTypeData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class LibraryTypeData
    {
    }
}
