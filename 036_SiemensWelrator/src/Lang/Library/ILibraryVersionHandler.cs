using System;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library
{
    /// <summary>
    /// The library version handler, as its users call it: which versions of a library's elements a
    /// target uses, and the events that tell when they change.
    /// </summary>
    public interface ILibraryVersionHandler
    {
        /// <summary>Event indicating library version changes of an element available in a target.</summary>
        event EventHandler<LibraryVersionChangedEventArgs> LibraryVersionChanged;

        /// <summary>Event indicating changes to all library version elements of a PLC target at the same time.</summary>
        event EventHandler<LibraryTargetResetEventArgs> LibraryTargetReset;

        /// <summary>Event indicating that a target's context of library elements was lost and must be rebuilt.</summary>
        event EventHandler<LibraryTargetDeletedEventArgs> LibraryTargetDeleted;

        /// <summary>The predicate of the element versions the target uses of the library; null where none is known.</summary>
        LibraryElementPredicate GetElementPredicate(ISwTarget target, string libraryName);
    }
}
