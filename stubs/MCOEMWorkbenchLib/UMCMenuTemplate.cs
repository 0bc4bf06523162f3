// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): one entry of the menus a snap-in registers with the workbench, and whether the
// workbench enables it.
namespace MCOEMWorkbenchLib
{
    public class UMCMenuTemplate
    {
        public bool Enabled { get; set; }
    }
}
