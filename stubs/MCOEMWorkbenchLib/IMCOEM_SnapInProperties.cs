// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): where a snap-in shows and the icon of its tab.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_SnapInProperties
    {
        uint DisplayPosition { get; }

        object TabIcon { get; }
    }
}
