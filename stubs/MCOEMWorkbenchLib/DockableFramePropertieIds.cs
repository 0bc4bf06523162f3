// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the codes of a wrapped frame's properties (IOEMSimotionWrapper.ChangeProperty).
// The snap-in passes 5 for the item text; the tab icon's number is this stand-in's own.
namespace MCOEMWorkbenchLib
{
    public enum DockableFramePropertieIds : uint
    {
        DockableFrameProperty_Text = 5,

        DockableFrameProperty_TabIcon = 6,
    }
}
