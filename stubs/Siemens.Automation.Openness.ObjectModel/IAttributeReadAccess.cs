// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttributeReadAccess, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttributeReadAccess
    {
        IPublicationProvider ReadPublicationProvider { get; }
    }
}
