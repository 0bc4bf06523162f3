// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport interface IInitializationSupport, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IInitializationSupport
    {
    }
}
