// Stands in for the host framework's Siemens.Automation.FrameApplication interface IViewManager, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IViewManager
    {
        /// <summary>A new group of frames beside the given one (none: a group of its own).</summary>
        IFrameGroup CreateFrameGroup(IFrameGroup parentGroup);

        /// <summary>A new group of editor frames (an editor and the views it opens with it).</summary>
        IEditorFrameGroup CreateEditorFrameGroup();

        /// <summary>The view manager to open editors with that follow the online read-only state.</summary>
        IViewManager GetViewManagerForOnlineReadonlyAwareEditorsV14Hack();
    }
}
