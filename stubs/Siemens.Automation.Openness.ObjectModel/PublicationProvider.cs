// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel class PublicationProvider, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel
{
    public class PublicationProvider
    {
    }
}
