using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Runtime.Library.TypeLibrary;

namespace Siemens.Welrator.Safety.Runtime.Library
{
    /// <summary>
    /// Entry point for spotting blocks of library versions that are no longer supported; it builds
    /// its helper services only after attach.
    /// </summary>
    public class ClassicLibraryInformationService : AbstractDlc, ILibraryInformationService
    {
        #region Fields
        /// <summary>
        /// The library version service implementation.
        /// </summary>
        private ILibraryDisplayVersionSerivce m_LibraryDisplayVersionSerivceImplementation;

        /// <summary>
        /// The classic library info service implementation
        /// </summary>
        private ClassicLibraryInformationServiceImplementation m_ClassicLibraryInformationServiceImplementation;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicLibraryInformationService"/> class.
        /// </summary>
        private ClassicLibraryInformationService()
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
            // Both services must be registered before the Resolve calls below, otherwise the
            // display version helper cannot be constructed.
            Register<ILibraryVersionServiceInternal>(Dlcs.LibraryVersionService);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);

            m_LibraryDisplayVersionSerivceImplementation =
                new LibraryDisplayVersionSerivceImplementation(Resolve<ILibraryVersionServiceInternal>(),
                                                               Resolve<IFailsafeReleaseManagementService>());
            m_ClassicLibraryInformationServiceImplementation =
                new ClassicLibraryInformationServiceImplementation(m_LibraryDisplayVersionSerivceImplementation);
        }

        /// <summary>
        /// Determines whether the specified block is a block of a library that is not supported anymore, for example a F_LOG_AG_HMI block in version 1.3.
        /// </summary>
        /// <param name="block">The block.</param>
        public bool IsUnsupportedLibraryBlock(IOfflineBlockBase block)
        {
            // A null block is reported as supported instead of throwing, so callers can pass
            // unchecked blocks.
            if (block == null)
            {
                return false;
            }

            return m_ClassicLibraryInformationServiceImplementation.IsUnsupportedLibraryBlock(block);
        }
    }

    internal class ClassicLibraryInformationServiceImplementation
    {
		#region Fields
	    /// <summary>
	    /// Maps a library type guid to a predicate over its parsed display version; a block is
	    /// unsupported only when its type guid is listed and the predicate returns true. For
	    /// example, a version of 1.3 or 1.2 matches, while 1.3.1 or 1.4 does not.
	    /// </summary>
	    private static readonly System.Collections.Generic.Dictionary<Guid, Func<Version, bool>> UnSupportedTable = new System.Collections.Generic.Dictionary<Guid, Func<Version, bool>>()
		{
			{Guid.Parse("755EE464-1C0F-4B05-98E0-C53813E7E3CA"), version => version <= new System.Version("1.3") },
			{Guid.Parse("5BAA20B6-5163-4EA4-99C6-FADB657BB40A"), version => version <= new System.Version("1.3") },
			{Guid.Parse("4285E89D-8A9B-4B1D-8E85-93F4D126B635"), version => version <= new System.Version("1.3") },
			{Guid.Parse("A6836C36-B1C4-490F-A2AA-BDC8FA0F6E31"), version => version <= new System.Version("1.3") },
			{Guid.Parse("BD10C556-8BB6-4173-AB7D-336BECDA5243"), version => version <= new System.Version("1.3") },
		};

        private ILibraryDisplayVersionSerivce m_LibraryDisplayVersionSerivce;
		#endregion Fields

		#region Construction and Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicLibraryInformationServiceImplementation" /> class.
        /// </summary>
        /// <param name="libraryDisplayVersionSerivce">The library version service.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="libraryDisplayVersionSerivce"/> is null.</exception>
        internal ClassicLibraryInformationServiceImplementation(ILibraryDisplayVersionSerivce libraryDisplayVersionSerivce)
        {
            // The display version service is required, because every lookup in
            // IsUnsupportedLibraryBlock depends on it.
            m_LibraryDisplayVersionSerivce = libraryDisplayVersionSerivce ?? throw new ArgumentNullException(nameof(libraryDisplayVersionSerivce));
        }
        #endregion Construction and Destruction

		#region Methods
        /// <summary>
        /// Determines whether the specified block is a block of a library that is not supported anymore, for example a F_LOG_AG_HMI block in version 1.3.
        /// </summary>
        /// <param name="block">The block.</param>
		/// <returns><c>True</c> if the block is an unsupported library block, otherwise <c>false</c>.</returns>
        public bool IsUnsupportedLibraryBlock(IOfflineBlockBase block)
        {
            // Blocks without an extension cannot be library blocks, so they are treated as
            // supported.
            if (!block.HasBlockExtension)
                return false;

            var libBlock = block.BlockExtension as IFLibraryBlock;
		    Version version;
            // The leading "V" is removed so that a display version such as "V1.3" parses as 1.3. A
            // version that does not parse leaves the block counted as supported. The guid check
            // runs first, so the display version is only fetched for listed types.
            if (libBlock != null && UnSupportedTable.ContainsKey(libBlock.TypeGuid) &&
                System.Version.TryParse(m_LibraryDisplayVersionSerivce.GetDisplayVersion(libBlock).Replace("V", string.Empty),
                                        out version))
            {
                return UnSupportedTable[libBlock.TypeGuid](version);
            }

		    return false;
	    }
		#endregion
    }
}
