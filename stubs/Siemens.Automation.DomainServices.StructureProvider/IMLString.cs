// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface IMLString, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IMLString
    {
        string this[System.Globalization.CultureInfo cultureInfo] { get; }
    }
}
