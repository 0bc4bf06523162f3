// Stand-in for the host framework: the diagnostic view of a persistence, which shows the meta of the project it holds.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICorePersistenceDiagnostics
    {
        IProjectMeta ProjectMeta { get; }
    }
}
