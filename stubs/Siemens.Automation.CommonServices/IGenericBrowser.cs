// Stands in for the host framework's Siemens.Automation.CommonServices interface IGenericBrowser, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public interface IGenericBrowser
    {
        /// <summary>Loads the browser definition (its views and columns) of the given name.</summary>
        void InitBrowser(string browserName);
    }
}
