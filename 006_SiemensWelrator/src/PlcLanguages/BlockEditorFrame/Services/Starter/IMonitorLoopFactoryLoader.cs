/*
 * Gets the IMonitorLoopFactory for a working context; that factory in turn creates monitor loop
 * services for code blocks.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.MonitorLoop.Impl;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IMonitorLoopFactoryLoader
    {
        IMonitorLoopFactory CreateFactory(IWorkingContext workingContext);
    }
}
