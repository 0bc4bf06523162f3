using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Follows the installation of a debug job on the PLC: when it started, whether it finished in time, and
    /// how long it may take.
    /// </summary>
    public interface IDebugJobObserver
    {
        /// <summary>How long an installation may take before it counts as timed out.</summary>
        TimeSpan InstallTimeOut { get; }

        void InstallStarted();

        void InstallFinished(bool success);

        void InstallTimedOut();
    }
}
