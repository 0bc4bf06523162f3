/*
 * Adds three int-valued getters on top of the download capabilities; none of them can be set.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IMDDPlusServiceDownloadInternal : IMDDPlusServiceDownload
    {
        int S5TimerRetainMemoryConsumption { get; }
        int S5CounterRetainMemoryConsumption { get; }
        int SupportKeepCurrentValues { get ; }
    }
}
