namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    using System;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

    /// <summary>
    /// The library version changed event args, as its users build and read it: the version of a
    /// library of a target changed from one display version to another.
    /// </summary>
    public class LibraryVersionChangedEventArgs : EventArgs
    {
        public LibraryVersionChangedEventArgs(ISwTarget target, string libraryName, LibraryElementPredicate previousVersion, LibraryElementPredicate version, LibraryChangedAction action)
        {
            Target = target;
            LibraryName = libraryName;
            PreviousVersion = previousVersion;
            Version = version;
            Action = action;
        }

        public ISwTarget Target { get; }

        public string LibraryName { get; }

        public LibraryElementPredicate PreviousVersion { get; }

        public LibraryElementPredicate Version { get; }

        public LibraryChangedAction Action { get; }
    }
}
