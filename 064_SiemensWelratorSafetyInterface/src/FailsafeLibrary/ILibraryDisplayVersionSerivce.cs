/*
 * Declares display-version handling for failsafe library blocks per CPU: configuring supported
 * versions, finding unsupported or incompatible definitions, resolving a display name to a version
 * GUID, and reading or setting a block's display version.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    public interface ILibraryDisplayVersionSerivce
    {
        IEnumerable<LibraryTypeDefinition> GetCurrentConfiguredUnsupportedVersions(IFCpu fCpu);

        LibraryTypeDefinition TryGetPossibleIncompatibleLibraryTypeDefinition(Guid calledVersionGuid);

        bool IsDisplayVersionIncompatible(IFCpu fCpu, LibraryTypeDefinition calledVersionDefinition);
  
        void ConfigureSupportedVersions(IFCpu fCpu);

        /// <summary>
        /// Try pattern: the bool tells whether the out GUID holds a configured version.
        /// </summary>
        bool TryGetConfiguredVersionGuidIfValid(IFCpu fCpu, string displayName, out Guid versionGuid);

        bool IsInSafetyLibraryVersions(Guid libraryGuid);

        string GetDisplayVersion(IFLibraryBlock libraryBlock);

        bool SetDisplayVersionOfFailsafeSystemBlock(IFCpu fCpu, string blockName, string version);
    }
}
