// Stand-in for the host framework: the version-control file access of Siemens.Automation.Tfs.Utility without a server.
// No local path is mapped to a server path (nor a server path to a local one) and no item is locked; the local copy is the latest one, and an edit only
// makes the local file writable (as a checkout does).
using System.IO;

namespace Siemens.Automation.Tfs.Utility
{
    internal sealed class LocalTfsFileAccess : ITfsFileAccess
    {
        public void GetLatest(string localPath)
        {
        }

        public void PendEdit(string localPath)
        {
            if (File.Exists(localPath))
            {
                File.SetAttributes(localPath, File.GetAttributes(localPath) & ~FileAttributes.ReadOnly);
            }
        }

        public string GetServerPath(string localPath)
        {
            return null;
        }

        public string GetLocalPath(string serverPath)
        {
            return null;
        }

        public bool IsItemLocked(string serverPath, out string accountName)
        {
            accountName = null;
            return false;
        }

        public bool IsLocalPathMapped(string localPath)
        {
            return false;
        }

        public void Dispose()
        {
        }
    }
}
