/*
 * Finds the opened project that belongs to a core object and derives its directory and user-files
 * paths from it. GetTiaProject looks the project up through the working context's project manager
 * and caches the first non-null result in an instance field. After that, calls with any core
 * object return the cached project. The path methods return an empty string when no project is
 * found.
 */
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ProjectManager;
using Siemens.TechTrace.Editor.Common._Helper;
using System.IO;

namespace Siemens.TechTrace.Editor.Common.Service
{
    internal class ProjectService : AdapterDlcBase, IProjectService
    {
        private ITiaProject m_TiaProject;
        private readonly ICoreObjectHelper m_CoreObjectHelper = CoreObjectHelper.Instance;

        /// <inheritdoc />
        public string GetProjectDirectoryPath(ICoreObject coreObject)
        {
            var tiaProject = GetTiaProject(coreObject);
            return tiaProject == null ? string.Empty : tiaProject.DirectoryPath;
        }

        /// <inheritdoc />
        public string GetUserFilesDirectory(ICoreObject coreObject)
        {
            var projectDirectoryPath = GetProjectDirectoryPath(coreObject);

            // An empty or whitespace directory path gives an empty result instead of a relative
            // path made only of the user folder.
            return string.IsNullOrWhiteSpace(projectDirectoryPath)
                ? string.Empty
                : Path.Combine(projectDirectoryPath, ProjectFolderArchitecture.UserFolder);
        }

        /// <inheritdoc />
        public ITiaProject GetTiaProject(ICoreObject coreObject)
        {
            // The cache is filled only by a non-null result, so a failed lookup is retried on the
            // next call.
            if (m_TiaProject == null)
            {
                var projectManager = m_CoreObjectHelper.GetWorkingContext(coreObject).DlcResolver.Get<ITiaProjectManager>();
                var projectCoreObject = coreObject.GetEnvironment();
                // Matches on exact name equality between an opened project and the core object's
                // environment object; no match leaves the field null.
                m_TiaProject = projectManager.OpenedProjects.FirstOrDefault(t => t.Name.Equals(projectCoreObject.GetName()));
            }

            return m_TiaProject;
        }
    }
}
