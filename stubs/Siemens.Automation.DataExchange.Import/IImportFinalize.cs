// Stands in for the host framework's Siemens.Automation.DataExchange.Import interface IImportFinalize, as the PLC languages name it.
namespace Siemens.Automation.DataExchange.Import
{
    public interface IImportFinalize
    {
        int Priority { get; }
        void Process();
    }
}
