/*
 * Holds three settable strings describing a dependency; the version GUID is kept as a string, not
 * as a Guid.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic;

public interface IDependencyInformationContainer 
{
    string IdentName { get; set; }
    string DependencyVersionGuid { get; set; }
    string DependencyCustomerTypePartName { get; set; }
}
