// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): which property bag of the workbench is asked for.
namespace MCOEMWorkbenchLib
{
    public enum OEM_UMCWorkbenchProperties
    {
        ExtraSettings
    }
}
