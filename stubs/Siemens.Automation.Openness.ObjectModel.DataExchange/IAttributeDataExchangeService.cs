// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel.DataExchange interface IAttributeDataExchangeService, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public interface IAttributeDataExchangeService
    {
        DataExchangeAttributeAccess Access { get; }
    }
}
