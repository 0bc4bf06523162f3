/*
 * Holds one library entry's path, display version map, content file name, version extension and
 * GUID, all set once by the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal sealed class LibInfoContainer
    {
        public LibInfoContainer(string path, IDictionary<int, List<int>> displayVersion, string contentFileName, int versionExtension, Guid genGuid)
        {
            Path = path;
            DisplayVersion = displayVersion;
            ContentFileName = contentFileName;
            VersionExtension = versionExtension;
            GenGuid = genGuid;
        }

        public string Path { get; }

        /// <summary>
        /// The getter-only property prevents reassignment, but it returns the same dictionary
        /// instance the constructor received.
        /// </summary>
        public IDictionary<int, List<int>> DisplayVersion { get; }

        public string ContentFileName { get; }

        public int VersionExtension { get; }

        public Guid GenGuid { get; }
    }
}
