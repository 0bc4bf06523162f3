/*
 * Handler for monitoring loop debug jobs whose event subscriptions are switched on and off
 * explicitly.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.MonitorLoop.Impl
{
    internal interface IMonitoringLoopDebugJobHandler
    {
        void RegisterToEvents();
        void UnregisterFromEvents();
    }
}
