/*
 * Tracks monitoring for a block through a global on/off switch and a last recently used program
 * status control. Program status controls signal when their monitoring starts and ends, and a
 * factory creates one tracker per IBlock.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public interface IMonitorTracker
    {
        bool IsGlobalMonitoringOn
        {
            get;
            set;
        }

        IProgramStatusControl LastRecentlyUsedBlock { get; }
        void SignalMonitorActivated(IProgramStatusControl remote);
        void SignalMonitorEnded(IProgramStatusControl remote);
    }

    public interface IMonitorTrackerFactory
    {
        IMonitorTracker Create(IBlock block);
    }
}
