// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the build commands that the host hands to a snap-in's compiler.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_OemCompiler
    {
        void BuildProjectAsynch(object ICB, out uint Ret);

        void CheckProjectAsynch(object ICB, out uint Ret);

        void CleanProjectAsynch(object ICB, out uint Ret);

        void RebuildProjectAsynch(object ICB, out uint Ret);
    }
}
