// Stands in for the host framework's Siemens.Automation.FrameApplication interface ITaskCardService, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface ITaskCardService
    {
    }
}
