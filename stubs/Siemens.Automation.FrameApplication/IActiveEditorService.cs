// Stands in for the host framework's Siemens.Automation.FrameApplication interface IActiveEditorService, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IActiveEditorService
    {
    }
}
