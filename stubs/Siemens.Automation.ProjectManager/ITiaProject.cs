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

        /// <summary>Raised when the project is about to close.</summary>
        event System.EventHandler Closing;

        /// <summary>The persistence holding the project's objects.</summary>
        Siemens.Automation.ObjectFrame.ICorePersistence MainPersistence { get; }

        /// <summary>The project's root object.</summary>
        object RootObject { get; }

        /// <summary>Whether the project is a library (opened as a project).</summary>
        bool IsLibrary { get; }

        /// <summary>Whether the project is open.</summary>
        TiaProjectState State { get; }

        /// <summary>Whether the project has changes not saved yet.</summary>
        bool IsModified { get; }

        void Save(SaveProjectParams saveParams);

        void Close(CloseProjectParams closeParams);
    }
}
