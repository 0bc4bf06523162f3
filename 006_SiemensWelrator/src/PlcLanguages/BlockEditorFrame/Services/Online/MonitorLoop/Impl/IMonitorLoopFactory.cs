/*
 * Creates the monitor loop service for a code block given as its ICoreObject.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.MonitorLoop.Impl
{
    public interface IMonitorLoopFactory
    {
        IMonitorLoopService Create(ICoreObject codeblock);
    }
}
