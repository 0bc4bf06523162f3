namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface IProjectMddCacheVersionAccess
{
    /// <summary>
    /// Null when the project stores no cache version yet.
    /// </summary>
    ProjectMddCacheVersion ReadProjectMddCacheVersion();

    /// <summary>
    /// Overwrites the version stored with the project.
    /// </summary>
    void WriteProjectMddCacheVersion(ProjectMddCacheVersion projectVersion);

    /// <summary>
    /// Update the project version from the portal version in case that there is not project
    /// version available e.g. due to an empty project.
    /// </summary>
    /// <param name="portalVersion">used portal version</param>
    void UpdateProjectMddCacheVersionFromPortal(PortalVersion portalVersion);
}
