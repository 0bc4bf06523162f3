// Stand-in for the host framework: Siemens.Automation.Tfs.Utility class TfsFileFactory, which creates the access to the
// version-control workspace. Here there is no version-control server: the access works on the local files alone.
namespace Siemens.Automation.Tfs.Utility
{
    public static class TfsFileFactory
    {
        public static ITfsFileAccess CreateTfsFileAccess()
        {
            return new LocalTfsFileAccess();
        }
    }
}
