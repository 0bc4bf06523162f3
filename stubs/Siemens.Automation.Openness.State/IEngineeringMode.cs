// Stands in for the host framework's Siemens.Automation.Openness.State interface IEngineeringMode, as the PLC languages name it.
namespace Siemens.Automation.Openness.State
{
    public interface IEngineeringMode
    {
        bool ImportMode { get; }
        bool ExportMode { get; }
        bool MigrationMode { get; }
        bool ExternalApplicationMode { get; }
    }
}
