// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the states the workbench reports for its menus and its project
// (IMCOEM_SnapInHost.GetProjectOnlineState). The numbers are this stand-in's own.
namespace MCOEMWorkbenchLib
{
    public enum UtahMenuFlags : uint
    {
        OFF = 0,

        ON = 1,
    }
}
