using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Runtime.Library.TypeLibrary
{
    /// <summary>
    /// Returns the library display version and provides also some supprt for type libraries.
    /// </summary>
    internal class LibraryDisplayVersionSerivce : AbstractDlc, ILibraryDisplayVersionSerivce
    {
        #region Fields
        /// <summary>
        /// The library version service implementation.
        /// </summary>
        private ILibraryDisplayVersionSerivce m_LibraryDisplayVersionSerivceImplementation;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryDisplayVersionSerivce"/> class.
        /// </summary>
        private LibraryDisplayVersionSerivce()
        {
        }
        #endregion Constructor

        /// <summary>
        /// Called after the DLC has been attached to the system.
        /// </summary>
        ///
        /// <remarks> Usually this is the place to register interfaces. </remarks>
        protected override void OnPostAttach()
        {
            // These registrations come before the Resolve calls that construct the implementation.
            Register<ILibraryVersionServiceInternal>(Dlcs.LibraryVersionService);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);

            // Every public method below forwards to this instance, so none of them can be used
            // before attach.
            m_LibraryDisplayVersionSerivceImplementation =
                new LibraryDisplayVersionSerivceImplementation(Resolve<ILibraryVersionServiceInternal>(),
                                                               Resolve<IFailsafeReleaseManagementService>());
        }

        /// <summary>
        /// Set display version values in configuration to be delivered to instances if not explicitly in use by them.
        /// This allows some good backward compatibility.
        /// </summary>
        /// <param name="fCpu">F-CPU</param>
        /// <returns>Unsupported <see cref="LibraryTypeDefinition"/>.</returns>
        public IEnumerable<LibraryTypeDefinition> GetCurrentConfiguredUnsupportedVersions(IFCpu fCpu)
        {
            return m_LibraryDisplayVersionSerivceImplementation.GetCurrentConfiguredUnsupportedVersions(fCpu);
        }

        /// <summary>
        /// Determines whether the current version is incompatible.
        /// </summary>
        /// 
        /// <param name="fCpu"> CPU. </param>
        /// <param name="calledVersionDefinition"> The called version definition. </param>
        /// 
        /// <returns>
        /// true if version incompatible, false if not.
        /// </returns>
        public bool IsDisplayVersionIncompatible(IFCpu fCpu, LibraryTypeDefinition calledVersionDefinition)
        {
            return m_LibraryDisplayVersionSerivceImplementation.IsDisplayVersionIncompatible(fCpu, calledVersionDefinition);
        }

        /// <summary>
        /// Try get possible incompatible library type definition. This is useful to determine which "old" versions
        /// needs to be converted if you do not know which blocks are known to the CPU.
        /// </summary>
        ///
        /// <param name="calledVersionGuid"> The called version unique identifier. </param>
        ///
        /// <returns>
        /// A <see cref="LibraryTypeDefinition" />; null if it fails.
        /// </returns>
        public LibraryTypeDefinition TryGetPossibleIncompatibleLibraryTypeDefinition(Guid calledVersionGuid)
        {
            return m_LibraryDisplayVersionSerivceImplementation.TryGetPossibleIncompatibleLibraryTypeDefinition(calledVersionGuid);
        }

        /// <summary>
        /// Configures the supported versions.
        /// </summary>
        ///
        /// <param name="fCpu"> The CPU. </param>
        public void ConfigureSupportedVersions(IFCpu fCpu)
        {
            m_LibraryDisplayVersionSerivceImplementation.ConfigureSupportedVersions(fCpu);
        }

        /// <summary>
        /// Tries the get configured version guid if valid.
        /// </summary>
        ///
        /// <param name="fCpu">        The CPU. </param>
        /// <param name="displayName"> Name of the display. </param>
        /// <param name="versionGuid"> Unique identifier for the version. </param>
        ///
        /// <returns>
        /// True if it succeeds get configured version unique identifier, false if it fails.
        /// </returns>
        public bool TryGetConfiguredVersionGuidIfValid(IFCpu fCpu, string displayName, out Guid versionGuid)
        {
            return m_LibraryDisplayVersionSerivceImplementation.TryGetConfiguredVersionGuidIfValid(fCpu, displayName, out versionGuid);
        }

        /// <summary>
        /// Determines whether the specified unique identifier is in safety library versions.
        /// </summary>
        ///
        /// <param name="libraryGuid"> Unique identifier for the library. </param>
        ///
        /// <returns>
        /// true if the current library version is inside the safety library versions; otherwise, false.
        /// </returns>
        public bool IsInSafetyLibraryVersions(Guid libraryGuid)
        {
            return m_LibraryDisplayVersionSerivceImplementation.IsInSafetyLibraryVersions(libraryGuid);
        }

        /// <summary>
        /// Gets the display version (aka symbolic version) of the library block.
        /// </summary>
        /// <param name="libraryBlock">The library block.</param>
        /// <returns>
        /// A string in the format V&lt;MajorRelease&gt;.&lt;MinorRelease&gt;.
        /// </returns>
        public string GetDisplayVersion(IFLibraryBlock libraryBlock)
        {
            return m_LibraryDisplayVersionSerivceImplementation.GetDisplayVersion(libraryBlock);
        }

        /// <summary>
        /// If FailsafeObjectFactory cannot be used (because we need the IOfflineObjectBase to set the DisplayName, DisplayName is read only in ISafetyLibaryBlock interface) then IOfflineObjectBase need to be used.
        /// </summary>
        /// <param name="fCpu">F CPU.</param>
        /// <param name="blockName">Name of the block. In the System library the block version is defined by the name.</param>
        /// <param name="version">The block version (example 'V1.0').</param>
        /// <returns>[true] if outdated.</returns>
        public bool SetDisplayVersionOfFailsafeSystemBlock(IFCpu fCpu, string blockName, string version)
        {
            return m_LibraryDisplayVersionSerivceImplementation.SetDisplayVersionOfFailsafeSystemBlock(fCpu, blockName, version);
        }
    }
}
