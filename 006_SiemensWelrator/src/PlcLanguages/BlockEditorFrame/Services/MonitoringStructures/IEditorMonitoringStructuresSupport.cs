/*
 * Public contract that addresses elements by a network id and a uId, both for scrolling and for
 * the loop test.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures
{
    public interface IEditorMonitoringStructuresSupport
    {
        void ScrollTo(int netId, int uId);
        bool IsElementInLoop(int netId, int uId);
    }
}
