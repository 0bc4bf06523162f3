// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the places a snap-in's window can take in the workbench, as
// IMCOEM_SnapInProperties.DisplayPosition reports them (the numbers are this stand-in's own).
namespace MCOEMWorkbenchLib
{
    public enum DisplayPosition : uint
    {
        /// <summary>The first docking pane (the project navigator's).</summary>
        DockingPane0 = 0,

        DockingPane1 = 1,

        DockingPane2 = 2,

        /// <summary>A document window in the workbench's working area.</summary>
        DockingDocument = 3,

        /// <summary>The inspector window.</summary>
        InspectorWindow = 4,
    }
}
