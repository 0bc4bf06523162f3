using System;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Description of a library for a certain safety system version
    /// </summary>
    internal interface IVersionedLibraryInfoObject : ILibraryInformationObject
    {
        /// <summary>
        /// Gets the version GUID of the element this instance contains information for.
        /// </summary>
        Guid VersionGuid { get; }
    }
}
