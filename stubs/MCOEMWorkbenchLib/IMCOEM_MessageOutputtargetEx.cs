// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): a target of the host's message output.
namespace MCOEMWorkbenchLib
{
    public interface IMCOEM_MessageOutputtargetEx
    {
        void OnMsg(int Key, string Msg, System.Guid ObjectID, int nCount, ref System.IntPtr pData);
    }
}
