// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel.DataExchange interface IDataExchangeTypeConverter, as the PLC languages name it.
using System.ComponentModel;
namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public interface IDataExchangeTypeConverter
    {
        TypeConverter TypeConverter { get; }
    }
}
