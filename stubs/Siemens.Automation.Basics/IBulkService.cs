// Stands in for the host framework's Siemens.Automation.Basics interface IBulkService, as the PLC languages name it.
namespace Siemens.Automation.Basics
{
    public interface IBulkService
    {
    }
}
