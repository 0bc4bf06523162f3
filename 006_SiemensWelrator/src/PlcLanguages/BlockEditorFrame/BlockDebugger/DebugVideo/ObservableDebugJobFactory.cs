/*
 * Creates watch-job wrappers that all share one observer and one system timer factory, passing the
 * code block through. The timer factory is built once, with a null argument, and reused for every
 * job this factory creates.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Timers;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.DebugVideo
{
    internal sealed class ObservableDebugJobFactory : IObservableDebugJobFactory
    {
        private readonly IDebugJobObserver m_JobObserver;
        private readonly SystemTimerFactory m_SystemTimerFactory;

        public ObservableDebugJobFactory(IDebugJobObserver jobObserver)
        {
            m_JobObserver = jobObserver;
            m_SystemTimerFactory = new SystemTimerFactory(null);
        }

        public IObservableDebugWatchJob CreateObservableDebugWatchJob(IDebugWatchJob debugWatchJob, ICodeBlock codeBlock)
        {
            return new ObservableDebugWatchJob(debugWatchJob, codeBlock, m_JobObserver, m_SystemTimerFactory);
        }
    }
}
