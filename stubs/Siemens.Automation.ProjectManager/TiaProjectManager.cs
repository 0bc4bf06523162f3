// Stands in for the host framework's project manager: the projects opened, each with its name and
// folder, and its event on each one opened.
using System.Collections.Generic;

namespace Siemens.Automation.ProjectManager
{
    public class TiaProjectManager : ITiaProjectManager
    {
        readonly List<ITiaProject> m_Opened = new List<ITiaProject>();

        public IEnumerable<ITiaProject> OpenedProjects => m_Opened;

        public event System.EventHandler<TiaProjectEventArgs> Opened;

        public ITiaProject Open(string name, string directoryPath)
        {
            var project = new TiaProject(name, directoryPath);
            m_Opened.Add(project);
            Opened?.Invoke(this, new TiaProjectEventArgs(project));
            return project;
        }

        sealed class TiaProject : ITiaProject
        {
            internal TiaProject(string name, string directoryPath)
            {
                Name = name;
                DirectoryPath = directoryPath;
            }

            public string Name { get; }
            public string DirectoryPath { get; }
            public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; set; }

            public event System.EventHandler<TiaProjectEventArgs> SavedAs;

            public event System.EventHandler Closing;

            public Siemens.Automation.ObjectFrame.ICorePersistence MainPersistence { get; set; }

            public object RootObject { get; set; }

            public bool IsLibrary { get; set; }
        }
    }
}
