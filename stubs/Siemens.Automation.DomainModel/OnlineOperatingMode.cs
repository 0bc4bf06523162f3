// Stand-in for the host framework: the operating mode an online module reports.
namespace Siemens.Automation.DomainModel
{
    public enum OnlineOperatingMode
    {
        Unknown,
        Offline,
        Ready,
        Run,
        Run1Online,
        Run2Online,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        DownloadInProgress = 6,
        FailSafe = 7,
        NotAvailable = 8,
        NotDetermined = 9,
        R2R = 10,
        Undefined = 11,
    }
}
