// Stands in for the host framework's IOMSVersion (OMS+): the OMS version of a project and the version of
// its model (module).
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IOMSVersion
    {
        uint ProjectOMS { get; }

        uint ProjectVersion { get; }
    }
}
