// Stands in for the host framework's Siemens.Automation.DomainModel class Parent4SourceData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class Parent4SourceData
    {
    }
}
