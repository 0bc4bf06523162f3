// Stands in for the host framework's Siemens.Automation.ProjectManager.ITiaProjectManager.
namespace Siemens.Automation.ProjectManager
{
    public interface ITiaProjectManager
    {
        System.Collections.Generic.IEnumerable<ITiaProject> OpenedProjects { get; }

        event System.EventHandler<TiaProjectEventArgs> Opened;

        /// <summary>Opens the project of the path given.</summary>
        ITiaProject OpenProject(OpenProjectParams openParams);
    }
}
