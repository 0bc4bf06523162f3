// Stands in for the host framework's Siemens.Automation.ProjectManager.ITiaProject.
namespace Siemens.Automation.ProjectManager
{
    public interface ITiaProject
    {
        string DirectoryPath { get; }
        string Name { get; }
        /// <summary>The working context the project is opened in (null where none is).</summary>
        Siemens.Automation.Basics.IWorkingContext WorkingContext { get; }

        /// <summary>Raised after the project was saved under another name or in another folder.</summary>
        event System.EventHandler<TiaProjectEventArgs> SavedAs;
    }
}
