using Siemens.Automation.Basics;
using Siemens.TechTrace.Editor.Common.Model.UndoRedoService;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Provides methods for setting <see cref="PersistenceOperation"/> to <see cref="PersistenceOperation.Writable"/> in case of an <see cref="IAsynchronConnectionState"/> .
    /// </summary>
    interface IPersistenceHelper
    {
        /// <summary>
        /// Method to determine whether propertychanges shall be persisted.
        /// </summary>
        /// <param name="workingContext">Working context</param>
        /// <param name="canCreateUndoEntry">true if a undo entry shall be created even if can write is disabled.</param>
        /// <returns>True if setters method shall be executed.</returns>
        bool CanWrite(IWorkingContext workingContext, bool canCreateUndoEntry = false);

        /// <summary>
        /// Method to determine whether a global undo is running or not.
        /// </summary>
        /// <param name="workingContext">Working context</param>
        /// <returns>True, if a global undo/GUIA is running</returns>
        bool IsGlobalUndoExecuting(IWorkingContext workingContext);
    }
}
