using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;

namespace Siemens.TechTrace.Editor.Common.Service
{
    /// <summary>
    /// Interface for a service that provides project-specific services.
    /// </summary>
    interface IProjectService
    {
        /// <summary>
        /// Gets the project directory path.
        /// </summary>
        /// <param name="coreObject">CoreObject to calculate the project directory path</param>
        /// <returns>Project directory path</returns>
        string GetProjectDirectoryPath(ICoreObject coreObject);

        /// <summary>
        /// Gets the UserFiles directory path.
        /// </summary>
        /// <param name="coreObject">CoreObject to calculate the UserFiles directory path</param>
        /// <returns>UserFiles directory path</returns>
        string GetUserFilesDirectory(ICoreObject coreObject);

        /// <summary>
        /// Gets the TiaProject item for a <see cref="ICoreObject"/>.
        /// </summary>
        /// <param name="coreObject">CoreObject for that the TiaProject item should be determined.</param>
        /// <returns><see cref="ITiaProject"/> item</returns>
        ITiaProject GetTiaProject(ICoreObject coreObject);
    }
}
