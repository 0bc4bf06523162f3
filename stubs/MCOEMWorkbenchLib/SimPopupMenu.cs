// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the workbench's own popup menu of its project navigator. TrackPopupMenu tells
// whether the workbench shows (tracks) its own menu for the click, so the snap-in shows none; the
// stand-in workbench has no menu of its own and never does.
namespace MCOEMWorkbenchLib
{
    public static class SimPopupMenu
    {
        public static bool TrackPopupMenu()
        {
            return false;
        }
    }
}
