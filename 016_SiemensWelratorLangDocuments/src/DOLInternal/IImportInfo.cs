/*
 * Inputs of one import: the source file path, the target folder as a core object, and the
 * ImportOptions from the data exchange library.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using Siemens.Automation.DataExchange.Import;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Represents result object.
    /// </summary>
    public interface IImportInfo
    {
        string FilePath { get; }

        ICoreObject TargetFolder { get; }

        ImportOptions ImportOptions { get; }
    }
}
