// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the host's project stream, read and written in blocks.
namespace MCOEMWorkbenchLib
{
    public interface IStream
    {
        void RemoteRead(ref byte pv, uint cb, ref uint pcbRead);

        void RemoteWrite(ref byte pv, uint cb, ref uint pcbWritten);

        void Commit(uint grfCommitFlags);
    }
}
