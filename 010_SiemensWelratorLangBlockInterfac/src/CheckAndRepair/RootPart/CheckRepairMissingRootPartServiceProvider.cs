using System;
using Automation = Siemens.Automation;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.RootPart
{
    internal class CheckRepairMissingRootPartServiceProvider : ICheckRepairMissingRootPartServiceProvider
    {
        /// <summary>
        /// Shared default wired to the process-wide wrapper singletons; tests build their own
        /// through the internal constructor.
        /// </summary>
        public static ICheckRepairMissingRootPartServiceProvider Instance { get; } = new CheckRepairMissingRootPartServiceProvider(Siemens.Welrator.Lang.BlockInterface.CoreObjectExtensionWrapper.Instance, CheckAndRepair.Common.LibraryObjectWrapper.Instance);

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckRepairMissingRootPartServiceProvider"/> class.
        /// </summary>
        /// <param name="coreObjectExtensionWrapper">The core object extension wrapper.</param>
        /// <param name="libraryObjectWrapper">The library object wrapper.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="coreObjectExtensionWrapper"/> or <paramref name="libraryObjectWrapper"/> is null.</exception>
        internal CheckRepairMissingRootPartServiceProvider(ICoreObjectExtensionWrapper coreObjectExtensionWrapper, CheckAndRepair.Common.ILibraryObjectWrapper libraryObjectWrapper)
        {
            // Both wrappers are required, so later calls never have to check them for null.
            this.CoreObjectExtensionWrapper = coreObjectExtensionWrapper ?? throw new ArgumentNullException(nameof(coreObjectExtensionWrapper));
            this.LibraryObjectWrapper = libraryObjectWrapper ?? throw new ArgumentNullException(nameof(libraryObjectWrapper));
        }

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

        private CheckAndRepair.Common.ILibraryObjectWrapper LibraryObjectWrapper { get; }

        /// <summary>
        /// Gets the root object of a core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The ICoreObject instance that holds the root object of coreObject.</returns>
        /// <exception cref="ArgumentNullException">Thrown when coreObject is null.</exception>
        public Automation::ObjectFrame.ICoreObject GetRootPart(Automation::ObjectFrame.ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // The null check runs here so callers get an ArgumentNullException naming this
            // parameter, whatever the wrapper does with null.
            return this.CoreObjectExtensionWrapper.GetRootPart(coreObject);
        }

        /// <summary>
        /// Gets the source block of the instance data block.
        /// </summary>
        /// <param name="blockCoreObject">The block core object.</param>
        /// <returns>The ICoreObject instance that holds the source block of the instance data block.</returns>
        /// <exception cref="ArgumentNullException">Thrown when blockCoreObject is null.</exception>
        public Automation::ObjectFrame.ICoreObject GetSourceBlockOfInstanceDb(Automation::ObjectFrame.ICoreObject blockCoreObject)
        {
            if (blockCoreObject == null)
            {
                throw new ArgumentNullException(nameof(blockCoreObject));
            }

            // The false argument is passed through as given to GetSourceBlockOfIDB, which is
            // called directly without going through a wrapper.
            return Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions.GetSourceBlockOfIDB(blockCoreObject, false);
        }

        /// <summary>
        /// Checks if the coded failsafe block is in the type library.
        /// </summary>
        /// <param name="coreObject">The block core object.</param>
        /// <returns><c>true</c> if the block is in the library content context, otherwise <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">Thrown when coreObject is null.</exception>
        public bool IsCodedFailsafeBlockInTypeLibrary(Automation::ObjectFrame.ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Only the domain property "IsCodedBlockInLibraryContext" is checked; a missing
            // property counts as false.
            return this.LibraryObjectWrapper.HasDomainPropertyValue(coreObject, "IsCodedBlockInLibraryContext");
        }
    }
}
