using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    /// <summary>
    /// The eventargs with the library version changes.
    /// </summary>
    internal class LibraryVersionChangesEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="LibraryVersionChangesEventArgs"/>.
        /// </summary>
        /// <param name="controllerTarget">The <see cref="ICoreObject"/> with controller target.</param>
        /// <param name="libraryVersionChanges">The collection with library version changes.</param>
        /// <param name="action">The action for the changes.</param>
        public LibraryVersionChangesEventArgs(ICoreObject controllerTarget, IEnumerable<LibraryVersionChange> libraryVersionChanges, LibraryChangedAction action)
        {
            // The controller target is required, so event handlers can rely on it being non-null.
            ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
            // The sequence is stored without copying, so a lazy enumerable is evaluated again on
            // each pass by a handler and reflects later changes to its source.
            LibraryVersionChanges = libraryVersionChanges ?? throw new ArgumentNullException(nameof(libraryVersionChanges));
            // The action is not range-checked against the LibraryChangedAction values.
            Action = action;
        }

        /// <summary>
        /// Gets the <see cref="ICoreObject"/> with controller target.
        /// </summary>
        public ICoreObject ControllerTarget { get; }

        /// <summary>
        /// Gets the library version changes.
        /// </summary>
        public IEnumerable<LibraryVersionChange> LibraryVersionChanges { get; }

        /// <summary>
        /// Gets the action for the changes.
        /// </summary>
        public LibraryChangedAction Action { get; }
    }
}
