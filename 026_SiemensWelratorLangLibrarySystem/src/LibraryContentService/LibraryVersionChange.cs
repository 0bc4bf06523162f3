using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    /// <summary>
    /// Represents a library version change.
    /// </summary>
    internal class LibraryVersionChange
    {
        /// <summary>
        /// Gets the library guid.
        /// </summary>
        public Guid Guid { get; }
        
        /// <summary>
        /// Gets the display version before the change.
        /// </summary>
        public string PreviousDisplayVersion { get; }

        /// <summary>
        /// Gets the display version.
        /// </summary>
        public string DisplayVersion { get; }

        /// <summary>
        /// Creates a new instance of <see cref="LibraryVersionChange"/>.
        /// </summary>
        /// <param name="guid">The guid of the library.</param>
        /// <param name="previousDisplayVersion">The display version before the change.</param>
        /// <param name="displayVersion">The display version.</param>
        public LibraryVersionChange(Guid guid, string previousDisplayVersion, string displayVersion)
        {
            // The values are stored as given, with no null checks on the version strings.
            Guid = guid;
            // This can differ from DisplayVersion; nothing here checks that the version actually
            // changed.
            PreviousDisplayVersion = previousDisplayVersion;
            DisplayVersion = displayVersion;
        }
    }
}
