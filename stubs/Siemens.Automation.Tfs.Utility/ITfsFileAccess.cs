// Stand-in for the host framework's version-control utility: access to the files of a TFS workspace.
namespace Siemens.Automation.Tfs.Utility
{
    using System;

    public interface ITfsFileAccess : IDisposable
    {
        /// <summary> The server path of a local path; null when the path is in no workspace. </summary>
        string GetServerPath(string localPath);

        bool IsLocalPathMapped(string localPath);

        void GetLatest(string localPath);

        void PendEdit(string localPath);

        bool IsItemLocked(string serverPath, out string accountName);
    }
}
