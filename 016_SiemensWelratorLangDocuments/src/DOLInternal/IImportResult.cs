/*
 * Outcome of one import: a success flag and the list of core objects it imported.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Utilities;

    public interface IImportResult
    {
        bool IsSuccess { get; }

        IList<ICoreObject> ImportedObjects { get; }
    }
}
