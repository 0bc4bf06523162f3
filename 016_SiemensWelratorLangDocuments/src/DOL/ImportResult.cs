using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    /// <summary>
    /// Container for ImportResult
    /// </summary>
    internal class ImportResult : IImportResult
    {
        /// <summary>
        /// Constructor for failed import
        /// </summary>
        public ImportResult()
        {
            // A failed import still exposes an empty, non-null list, so callers can enumerate
            // ImportedObjects without checking IsSuccess first.
            IsSuccess = false;
            ImportedObjects = new List<ICoreObject>();
        }

        /// <summary>
        /// Constructor for successful import.
        /// </summary>
        /// <param name="importedObjects">Imported object list</param>
        public ImportResult(IList<ICoreObject> importedObjects)
        {
            IsSuccess = true;
            // A null list is rejected rather than replaced, so a successful result never carries a
            // null ImportedObjects.
            ImportedObjects = importedObjects ?? throw new ArgumentNullException(nameof(importedObjects));
        }
        
        /// <summary>
        /// Constructor for import status
        /// </summary>
        /// <param name="importStatus">Import status</param>
        /// <param name="importedObjects">Imported object list</param>
        public ImportResult(bool importStatus, IList<ICoreObject> importedObjects)
        {
            // The status is taken as given and the list is not checked against it, so a false
            // status may still come with objects.
            IsSuccess = importStatus;
            ImportedObjects = importedObjects ?? throw new ArgumentNullException(nameof(importedObjects));
        }
        
        /// <summary>
        /// Flag indicating the result of import operation.
        /// </summary>
        public bool IsSuccess { get; }
        /// <summary>
        /// List of imported Objects, if import is successful,otherwise will be empty
        /// </summary>
        public IList<ICoreObject> ImportedObjects { get; }
    }
}
