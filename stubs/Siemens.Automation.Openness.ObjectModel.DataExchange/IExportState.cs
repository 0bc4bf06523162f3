// Stand-in for the host framework: Siemens.Automation.Openness.ObjectModel.DataExchange interface IExportState, the state of
// the export running through the open interface in a working context.
namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public interface IExportState
    {
        /// <summary>What the running export writes besides the objects.</summary>
        DataExchangeOptions Options { get; }
    }
}
