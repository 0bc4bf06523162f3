/*
 * Creates the observable wrapper for a debug watch job from the job and the code block passed in
 * with it.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal interface IObservableDebugJobFactory
    {
        IObservableDebugWatchJob CreateObservableDebugWatchJob(IDebugWatchJob debugWatchJob,
                                                               ICodeBlock codeBlock);
    }
}
