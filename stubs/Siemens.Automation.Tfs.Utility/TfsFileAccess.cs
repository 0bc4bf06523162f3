// Stand-in for the host framework's version-control utility: this machine has no TFS workspace, so no local
// path is mapped, no item has a server path or a lock, and files are read and written as they are.
namespace Siemens.Automation.Tfs.Utility
{
    internal sealed class TfsFileAccess : ITfsFileAccess
    {
        public string GetServerPath(string localPath)
        {
            return null;
        }

        public bool IsLocalPathMapped(string localPath)
        {
            return false;
        }

        public void GetLatest(string localPath)
        {
        }

        public void PendEdit(string localPath)
        {
        }

        public bool IsItemLocked(string serverPath, out string accountName)
        {
            accountName = null;
            return false;
        }

        public void Dispose()
        {
        }
    }
}
