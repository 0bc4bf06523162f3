// Stand-in for the host framework: Siemens.Automation.CommonServices.ProgressService enum ProgressType,
// whether a progress display counts steps or only shows that work goes on.
namespace Siemens.Automation.CommonServices.ProgressService
{
    public enum ProgressType
    {
        Finite,
        Infinite,
        ProgressTypeInfinite = Infinite,
        Steps = Finite,
    }
}
