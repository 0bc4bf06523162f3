// Stands in for the host framework's project manager: the projects opened, each with its name and
// folder, and its event on each one opened; a project stays open until closed, and is modified until saved.
// It is a DLC of the project's working context under the id its users load it by (038's multi-instance service).
using System.Collections.Generic;

namespace Siemens.Automation.ProjectManager
{
    [Siemens.Automation.Basics.DlcServiceId("Siemens.Automation.ProjectManager.TiaProjectManager")]
    public class TiaProjectManager : ITiaProjectManager, Siemens.Automation.Basics.IDlc
    {
        readonly List<ITiaProject> m_Opened = new List<ITiaProject>();

        Siemens.Automation.Basics.IWorkingContext m_WorkingContext;

        bool Siemens.Automation.Basics.IDlc.Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        void Siemens.Automation.Basics.IDlc.PostAttach() { }

        void Siemens.Automation.Basics.IDlc.PreDetach() { }

        void Siemens.Automation.Basics.IDlc.Detach() => m_WorkingContext = null;

        Siemens.Automation.Basics.IDlc Siemens.Automation.Basics.IDlc.Clone(Siemens.Automation.Basics.IWorkingContext workingContext) => throw new System.NotSupportedException();

        Siemens.Automation.Basics.PreDetachResults Siemens.Automation.Basics.IDlc.CanUnload => Siemens.Automation.Basics.PreDetachResults.Allow;

        string Siemens.Automation.Basics.IDlc.ClassName => GetType().FullName;

        Siemens.Automation.Basics.IWorkingContext Siemens.Automation.Basics.IDlc.WorkingContext => m_WorkingContext;

        public IEnumerable<ITiaProject> OpenedProjects => m_Opened;

        public event System.EventHandler<TiaProjectEventArgs> Opened;

        public ITiaProject Open(string name, string directoryPath)
        {
            var project = new TiaProject(name, directoryPath) { Manager = this };
            m_Opened.Add(project);
            Opened?.Invoke(this, new TiaProjectEventArgs(project));
            return project;
        }

        /// <summary>Opens a library (a project that is one), as Open does a project.</summary>
        public ITiaProject OpenLibrary(string name, string directoryPath)
        {
            var project = new TiaProject(name, directoryPath) { Manager = this, IsLibrary = true };
            m_Opened.Add(project);
            Opened?.Invoke(this, new TiaProjectEventArgs(project));
            return project;
        }

        /// <summary>Opens the project of the path (its folder and file name).</summary>
        public ITiaProject OpenProject(OpenProjectParams openParams)
        {
            return Open(System.IO.Path.GetFileNameWithoutExtension(openParams.ProjectPath), System.IO.Path.GetDirectoryName(openParams.ProjectPath));
        }

        sealed class TiaProject : ITiaProject
        {
            internal TiaProject(string name, string directoryPath)
            {
                Name = name;
                DirectoryPath = directoryPath;
            }

            internal TiaProjectManager Manager { get; set; }

            public TiaProjectState State { get; private set; } = TiaProjectState.Open;

            public bool IsModified { get; set; }

            public void Save(SaveProjectParams saveParams) => IsModified = false;

            public void Close(CloseProjectParams closeParams)
            {
                Closing?.Invoke(this, System.EventArgs.Empty);
                State = TiaProjectState.Closed;
                Manager?.m_Opened.Remove(this);
            }

            public string Name { get; }
            public string DirectoryPath { get; }
            public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; set; }

            public event System.EventHandler<TiaProjectEventArgs> SavedAs;

            public event System.EventHandler Closing;

            /// <summary>The persistence of the working context the manager is a DLC of (none for a manager outside one).</summary>
            public Siemens.Automation.ObjectFrame.ICorePersistence MainPersistence
                => Manager?.m_WorkingContext?.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence") as Siemens.Automation.ObjectFrame.ICorePersistence;

            public object RootObject { get; set; }

            public bool IsLibrary { get; set; }
        }
    }
}
