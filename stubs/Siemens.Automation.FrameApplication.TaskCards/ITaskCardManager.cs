// Stands in for the host framework's Siemens.Automation.FrameApplication.TaskCards interface ITaskCardManager, as the PLC languages name it (the DLC that manages the task cards).
namespace Siemens.Automation.FrameApplication.TaskCards
{
    public interface ITaskCardManager
    {
        /// <summary>The service of the task card area shared by all editors.</summary>
        IGlobalTaskCardService GetGlobalTaskCardService();
    }
}
