// Stands in for the host framework's Siemens.Automation.Basics enum DlcMode: how a DLC is instantiated - one instance per
// working context (a singleton), a new instance on each load (never a singleton), or an instance bound to a caller.
namespace Siemens.Automation.Basics
{
    public enum DlcMode
    {
        Singleton,
        SingletonNever,
        Instance,
    }
}
