using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Cir
{
    /// <summary>Tells whether a controller's configuration can be compiled and downloaded while it runs (change in run).</summary>
    public interface IDownloadInRunChecker
    {
        bool CompileForRunPossible(ICoreObject controller, bool checkOnly);

        bool DownloadInRunPossible(ICoreObject controller, bool checkOnly);

        /// <summary>The download the user prefers for the device (e.g. an initial download after a transfer).</summary>
        ClientPreferredDownloadMode GetPreferredDownloadMode(ICoreObject device);
    }
}
