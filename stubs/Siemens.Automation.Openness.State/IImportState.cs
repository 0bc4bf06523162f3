// Stands in for the host framework's Siemens.Automation.Openness.State interface IImportState, as the PLC languages name it.
namespace Siemens.Automation.Openness.State
{
    public interface IImportState
    {
        /// <summary>The options the import runs with.</summary>
        Siemens.Automation.DataExchange.Import.ImportOptions Options { get; set; }
    }
}
