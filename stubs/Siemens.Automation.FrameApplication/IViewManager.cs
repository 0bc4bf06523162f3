// Stands in for the host framework's Siemens.Automation.FrameApplication interface IViewManager, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IViewManager
    {
        /// <summary>A new group of frames beside the given one (none: a group of its own).</summary>
        IFrameGroup CreateFrameGroup(IFrameGroup parentGroup);
    }
}
