// Stand-in for the host framework: Siemens.Automation.Utilities.PlatformUtilities, helpers of the platform (files).
namespace Siemens.Automation.Utilities
{
    public static class PlatformUtilities
    {
        /// <summary>A path in the temporary folder with a random file name (no file is created).</summary>
        public static string GetRandomTempFilePath()
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
        }
    }
}
