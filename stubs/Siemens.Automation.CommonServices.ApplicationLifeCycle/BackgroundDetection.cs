// Stand-in for the host framework: Siemens.Automation.CommonServices.ApplicationLifeCycle class BackgroundDetection, which
// tells whether the application runs as a background process (without its user interface). The host sets it when it
// starts one; otherwise the application runs in the foreground.
namespace Siemens.Automation.CommonServices.ApplicationLifeCycle
{
    public sealed class BackgroundDetection
    {
        public static BackgroundDetection Instance { get; } = new BackgroundDetection();

        private BackgroundDetection()
        {
        }

        public bool IsApplicationRunnningAsBackgroundProcess { get; set; }
    }
}
