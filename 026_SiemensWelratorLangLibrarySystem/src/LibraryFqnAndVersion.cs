/*
 * Pairs a fully qualified name with a version string; the constructor sets both, and they are
 * read-only outside the class.
 */
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    public class LibraryFqnAndVersion
    {
        public string Fqn { get; private set; }
        public string Version { get; private set; }

        public LibraryFqnAndVersion(string fqn, string version)
        {
            this.Fqn = fqn;
            this.Version = version;
        }
    }
}
