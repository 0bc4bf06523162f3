// Stands in for the host framework's Siemens.Automation.Basics.Browsing interface IGenericPropertyAdapterProvider, as the PLC languages name it.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IGenericPropertyAdapterProvider
    {
    }
}
