// Stand-in for the host framework: Siemens.Automation.CommonServices.ClipboardService.IIndependentFormatterConfiguration,
// how a copy configures the formatters it writes.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IIndependentFormatterConfiguration
    {
        /// <summary>The copy keeps no snapshot of the copied objects, only what the formatters hold.</summary>
        void SetNoSnapshotMode();
    }
}
