using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    internal readonly struct ProjectMddCacheVersion
    {
        // Only allows construction of ProjectMddCacheVersion with valid constructor arguments
        public static ProjectMddCacheVersion AllTargetsSameVersion(string version)
        {
            var result = new ProjectMddCacheVersion(version);
            if (!result.IsAllTargetsSameVersion)
            {
                throw new ArgumentOutOfRangeException("version", version, "Argument is not suitable here!");
            }
            return result;
        }

        public ProjectMddCacheVersion(string version)
        {
            Version = version;
        }

        // The actual data of this struct
        public string Version
        {
            get;
        }

        // Provide read-only access to resulting version state
        public bool IsNoneAsNoTargets => Version == null;
        /// <summary>
        /// The "?" sentinel is compared by value, so a version string of "?" also counts as
        /// inconsistent.
        /// </summary>
        public bool IsInconsistent => Version == Inconsistent.Version;

        public bool IsAllTargetsSameVersion => !IsNoneAsNoTargets && !IsInconsistent;

        public bool IsSameAs(ProjectMddCacheVersion other)
        {
            if (IsInconsistent || other.IsInconsistent)
            {
                return false;
            }

            // If both versions are null, meaning neither has targets, they count as the same. An
            // inconsistent version never matches anything, not even itself.
            return string.Compare(Version, other.Version, StringComparison.Ordinal) == 0;
        }

        public bool IsSameAs(PortalVersion portalVersion)
        {
            // A developer portal has no version, so it never matches the stored project version.
            if (IsInconsistent || portalVersion.IsDeveloper)
            {
                return false;
            }

            return string.Compare(Version, portalVersion.Version, StringComparison.Ordinal) == 0;
        }

        // Now it's most easy to use this struct as readonly value type, where only static predefined instances can be used
        public static ProjectMddCacheVersion NoneAsNoTargets = new ProjectMddCacheVersion(null);
        public static ProjectMddCacheVersion Inconsistent = new ProjectMddCacheVersion("?");
    }

    internal readonly struct PortalVersion
    {
        public static PortalVersion Release(string version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            return new PortalVersion(version);
        }

        public PortalVersion(string version)
        {
            Version = version;
        }

        public string Version
        {
            get;
        }
        /// <summary>
        /// A null version means the portal reports no version info, which is treated as a developer
        /// setup.
        /// </summary>
        public bool IsDeveloper => Version == null;
        public bool IsRelease => !IsDeveloper;

        public static PortalVersion Developer = new PortalVersion(null);
    }

    /// <summary>
    /// high lvl access (in terms of abstraction from internals) to persisted MDD cache
    /// </summary>
    internal class MddCacheAccess : IMddCacheAccess
    {
        internal interface IServices
        {
            ICorePersistence         CorePersistence { get; }
            IMddCacheInTargetAccess  MddCacheInTargetAccess { get; }
            IMddCacheContainer       MddCacheContainer { get; }
            IPortalVersionInfoProvider PortalVersionInfoProvider { get; }
            IProjectMddCacheVersionAccess ProjectMddCacheVersionAccess { get; }
        }

        private readonly IServices m_Services;

        public MddCacheAccess(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException("services");
        }

        public ISignedMdd TryGetMddCache(ICoreObject controllerTarget)
        {
            InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(controllerTarget, "controllerTarget");

            IMddCacheContainer mddCacheContainer = m_Services.MddCacheContainer;
            if (mddCacheContainer.ShouldUseMddContainer(controllerTarget))
            {
                // The preferred store is read first and the other store is the fallback. This way,
                // a copy still held in the old place is found until it gets rewritten.
                return mddCacheContainer.TryGetMddCache(controllerTarget) ?? 
                       m_Services.MddCacheInTargetAccess.TryGetMddCache(controllerTarget);
            }
            else
            {
                return m_Services.MddCacheInTargetAccess.TryGetMddCache(controllerTarget) ?? 
                       mddCacheContainer.TryGetMddCache(controllerTarget);
            }
        }

        public void WriteMddCacheIfDifferent(ICoreObject controllerTarget, ISignedMdd mddProperties)
        {
            InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(controllerTarget, "controllerTarget");

            if (mddProperties == null)
            {
                throw new ArgumentNullException("mddProperties");
            }

            var portalVersion = ReadPortalVersion();
            // The project version is updated from the portal before any target is written, so the
            // project state reflects the release doing the write.
            m_Services.ProjectMddCacheVersionAccess.UpdateProjectMddCacheVersionFromPortal(portalVersion);

            if (m_Services.MddCacheContainer.ShouldUseMddContainer(controllerTarget))
            {
                // When the container is used, the copy stored in the target is removed first, so
                // only one store holds the MDD for that target.
                m_Services.MddCacheInTargetAccess.RemoveMddCache(controllerTarget);
                m_Services.MddCacheContainer.WriteMddCacheIfDifferent(controllerTarget, mddProperties, portalVersion);
            }
            else
            {
                m_Services.MddCacheInTargetAccess.WriteMddCacheIfDifferent(controllerTarget, mddProperties, portalVersion);
            }
        }

        public MddCacheUpdateResult UpdateAllPersistentCaches_FromChangedHwcn(MddCacheUpdateMode mode)
        {
            MddCacheUpdateResult aggregatedResult = default;

            var portalVersion = ReadPortalVersion();
            var currentProjectVersion = m_Services.ProjectMddCacheVersionAccess.ReadProjectMddCacheVersion();

            // Quick check with project versions - only possible in this mode!
            if (mode == MddCacheUpdateMode.ForceForChangedHardware)
            {
                // The early exit is allowed only in this mode. A developer portal or an already
                // matching project version means there is nothing to update.
                if (portalVersion.IsDeveloper || currentProjectVersion.IsSameAs(portalVersion))
                {
                    // MddCacheUpdateResult is empty! Because no targets are even processed (and no problems detected either):
                    // Because either user is still a developer OR our version AS WELL AS ALL TARGET CHECKS ARE CONSISTENT.
                    return aggregatedResult;
                }
            }

            // Detail check is required: compute the MDD key for all SPL initialized targets in project
            IDictionary<ICoreObject, string> splInitializedTargets = m_Services.CorePersistence.GetAllSplInitializedTargetsInProjectAndLibrary()
                .ToDictionary(t => t, t => ConfigTypeUtilities.GenerateMddKey(t, false));

            aggregatedResult +=  
                m_Services.MddCacheInTargetAccess.UpdateAllMddCaches_FromChangedHwcn(mode, portalVersion, splInitializedTargets, out var updatedMddKeys);

            aggregatedResult +=
                m_Services.MddCacheContainer.UpdateAllMddCaches_FromChangedHwcn(mode, portalVersion, splInitializedTargets, updatedMddKeys);

            var newProjectVersion = DetermineProjectMddCacheVersionAfterUpdate(portalVersion, aggregatedResult);
            // The project version is written only when it changed, and the result then reports
            // that change.
            if (!currentProjectVersion.IsSameAs(newProjectVersion))
            {
                m_Services.ProjectMddCacheVersionAccess.WriteProjectMddCacheVersion(newProjectVersion);
                aggregatedResult += MddCacheUpdateResult.ChangedProjectVersion;
            }

            return aggregatedResult;
        }

        /// <summary>
        /// Determines <see cref="ProjectMddCacheVersion"/> from update result and portal version.
        /// </summary>
        private static ProjectMddCacheVersion DetermineProjectMddCacheVersionAfterUpdate(PortalVersion portalVersion, MddCacheUpdateResult updateResult)
        {
            // If no targets have been changed, and no failures occurred, then there are also no targets!
            if (updateResult.AllProcessedTargetsCount == 0)
            {
                return ProjectMddCacheVersion.NoneAsNoTargets;
            }

            // If any targets couldn't be updated, then consistency of versions is broken!
            // Also if we're a developer (no matter if there are failures or not), then updates are not being written to cache (fake). 
            // Which also means versions of targets are not consistent.
            if (updateResult.CouldNotUpdateTargetsCount > 0 || portalVersion.IsDeveloper)
            {
                return ProjectMddCacheVersion.Inconsistent;
            }

            return ProjectMddCacheVersion.AllTargetsSameVersion(portalVersion.Version);
        }

        #region Helpers

        /// <summary>
        /// <see cref="PortalVersion"/> of current user.
        /// <br/><br/>
        /// Note: Re-reading and not caching it is required as we want it to be always up to date as it can change (e.g. user switched developer/release).
        /// </summary>
        private PortalVersion ReadPortalVersion()
        {
            byte[] portalVersionInBytes = m_Services.PortalVersionInfoProvider.GetVersionInfo(false);
            if (portalVersionInBytes != null)
            {
                // The version bytes are Base64-encoded so they can be stored and compared as an
                // ordinal string.
                return PortalVersion.Release(Convert.ToBase64String(portalVersionInBytes));
            }

            return PortalVersion.Developer;
        }

        #endregion
    }
}
