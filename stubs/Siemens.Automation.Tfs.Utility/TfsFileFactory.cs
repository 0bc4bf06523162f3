// Stand-in for the host framework's version-control utility: creates the access to the TFS workspace.
namespace Siemens.Automation.Tfs.Utility
{
    public static class TfsFileFactory
    {
        public static ITfsFileAccess CreateTfsFileAccess()
        {
            return new TfsFileAccess();
        }
    }
}
