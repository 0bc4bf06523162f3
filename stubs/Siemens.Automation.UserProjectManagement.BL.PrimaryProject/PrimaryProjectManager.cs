// Stands in for the host framework's primary project manager (the service behind IPrimaryProjectManager, a DLC of the
// framework under its class's name, as 073's safety global settings load it): the project open in the working context it
// is attached to (the start's project, whose context stays open while the start runs: the one the user has open) is the
// primary one; no project is opened or closed meanwhile, so neither event is raised.
namespace Siemens.Automation.UserProjectManagement.BL.PrimaryProject
{
    [Siemens.Automation.Basics.DlcServiceId("Siemens.Automation.UserProjectManagement.BL.PrimaryProject.PrimaryProjectManager")]
    public sealed class PrimaryProjectManager : IPrimaryProjectManager, Siemens.Automation.Basics.IDlc
    {
        Siemens.Automation.ProjectManager.ITiaProject m_PrimaryProject;

        /// <summary>The project of the persistence that the manager's working context holds; null while it is attached to none.</summary>
        public Siemens.Automation.ProjectManager.ITiaProject PrimaryProject
        {
            get
            {
                if (m_PrimaryProject == null && WorkingContext?.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence") is Siemens.Automation.ObjectFrame.ICorePersistence persistence)
                {
                    m_PrimaryProject = new OpenProject(WorkingContext, persistence);
                }
                return m_PrimaryProject;
            }
        }

        public event System.EventHandler<Siemens.Automation.ProjectManager.TiaProjectEventArgs> ProjectOpened
        {
            add { }
            remove { }
        }

        public event System.EventHandler ProjectClosed
        {
            add { }
            remove { }
        }

        public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public Siemens.Automation.Basics.PreDetachResults CanUnload => Siemens.Automation.Basics.PreDetachResults.Allow;

        public bool Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
            m_PrimaryProject = null;
        }

        /// <summary>The start keeps one project manager.</summary>
        public Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext) => this;

        /// <summary>A project open in a working context: its persistence, named as its folder; its root object the project's
        /// own object (ProjectData) at the top of the persistence's context, null until one is made there.</summary>
        sealed class OpenProject : Siemens.Automation.ProjectManager.ITiaProject
        {
            internal OpenProject(Siemens.Automation.Basics.IWorkingContext workingContext, Siemens.Automation.ObjectFrame.ICorePersistence persistence)
            {
                WorkingContext = workingContext;
                MainPersistence = persistence;
            }

            public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; }

            public Siemens.Automation.ObjectFrame.ICorePersistence MainPersistence { get; }

            public string Name => MainPersistence.Name;

            public string DirectoryPath => MainPersistence.ProjectPath;

            public object RootObject
            {
                get
                {
                    Siemens.Automation.ObjectFrame.ICoreObject root = MainPersistence.ProjectContext?.EnvironmentRootObject;
                    return root != null && root.IsTypeOf(Siemens.Automation.DomainModel.ProjectData.FullName) ? root : null;
                }
            }

            public bool IsLibrary => false;

            public Siemens.Automation.ProjectManager.TiaProjectState State => Siemens.Automation.ProjectManager.TiaProjectState.Open;

            /// <summary>The start keeps the project in memory: it is never saved, so nothing waits to be.</summary>
            public bool IsModified => false;

            public event System.EventHandler<Siemens.Automation.ProjectManager.TiaProjectEventArgs> SavedAs
            {
                add { }
                remove { }
            }

            public event System.EventHandler Closing
            {
                add { }
                remove { }
            }

            public void Save(Siemens.Automation.ProjectManager.SaveProjectParams saveParams) => throw new System.NotSupportedException("the start keeps its project in memory: it is not saved");

            public void Close(Siemens.Automation.ProjectManager.CloseProjectParams closeParams) => throw new System.NotSupportedException("the start keeps its project open while it runs");
        }
    }
}
