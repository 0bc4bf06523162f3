// Stand-in for the host framework: the project manager, as the hardware configuration loads it by its DLC id to
// learn where the project that is open lies.
namespace Siemens.Automation.CommonServices
{
    public interface IProjectManager
    {
        /// <summary>The path of the project that is open; empty when none is.</summary>
        string CurrentProjectPath { get; }
    }
}
