// Stand-in for the host framework: Siemens.Automation.Tfs.Utility interface ITfsFileAccess, the access to the files of
// a version-control workspace (fetch the latest copy, check a file out for edit, its server or local path and lock), disposed
// after use.
using System;

namespace Siemens.Automation.Tfs.Utility
{
    public interface ITfsFileAccess : IDisposable
    {
        void GetLatest(string localPath);

        void PendEdit(string localPath);

        string GetServerPath(string localPath);

        string GetLocalPath(string serverPath);

        bool IsItemLocked(string serverPath, out string accountName);

        bool IsLocalPathMapped(string localPath);
    }
}
