/*
 * Event data for a change to one software target's system library elements: the action, plus the
 * elements added and removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// Tells which system library elements of a software target were added or removed, and by which
    /// library action.
    /// </summary>
    public class LibraryElementChangeEventArgs : EventArgs
    {
        public LibraryElementChangeEventArgs(ISwTarget swTarget, LibraryChangedAction action,
            IEnumerable<ISystemLibraryElement> addedSystemLibraryElements, IEnumerable<ISystemLibraryElement> removedSystemLibraryElements)
        {
            // A missing target throws, so handlers can always read SwTarget.
            SwTarget = swTarget ?? throw new ArgumentNullException(nameof(swTarget));
            Action = action;
            // A null sequence becomes an empty list. Both sequences are copied, so the event keeps
            // the elements it was raised with.
            AddedSystemLibraryElements = (addedSystemLibraryElements ?? Enumerable.Empty<ISystemLibraryElement>()).ToList();
            RemovedSystemLibraryElements = (removedSystemLibraryElements ?? Enumerable.Empty<ISystemLibraryElement>()).ToList();
        }

        public ISwTarget SwTarget { get; }

        public LibraryChangedAction Action { get; }

        public IEnumerable<ISystemLibraryElement> AddedSystemLibraryElements { get; }

        public IEnumerable<ISystemLibraryElement> RemovedSystemLibraryElements { get; }
    }
}
