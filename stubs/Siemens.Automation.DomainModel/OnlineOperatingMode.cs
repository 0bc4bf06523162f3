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
        Run2Online
    }
}
