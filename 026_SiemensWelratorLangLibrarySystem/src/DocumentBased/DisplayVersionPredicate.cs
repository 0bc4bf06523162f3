/*
 * Decides whether a library version matches a fixed display version. It parses the version's
 * string and compares only its Major and Minor numbers; the second constructor copies those two
 * numbers from a LibraryDisplayVersion.
 */
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    internal class DisplayVersionPredicate : LibraryElementPredicate
    {
        private readonly int m_Major;
        private readonly int m_Minor;

        internal DisplayVersionPredicate(int major, int minor)
        {
            m_Major = major;
            m_Minor = minor;
        }

        internal DisplayVersionPredicate(LibraryDisplayVersion libraryDisplayVersion)
            : this(libraryDisplayVersion.Major, libraryDisplayVersion.Minor)
        {
        }

        /// <summary>
        /// The element argument is not consulted. A null version, or a version string that
        /// LibraryVersion cannot parse, yields false rather than throwing.
        /// </summary>
        public override bool Matches(ISystemLibraryElement element, ISystemLibraryVersion version)
        {
            if (version == null)
            {
                return false;
            }
            if (!LibraryVersion.TryParse(version.VersionString, out var libVersion))
            {
                return false;
            }
            return libVersion.Major == m_Major && libVersion.Minor == m_Minor;
        }
    }
}
