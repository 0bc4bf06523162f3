/*
 * An immutable import request that holds the source file path, the target folder and the import
 * options. The constructor rejects a null, empty or whitespace path with ArgumentException and a
 * null folder with ArgumentNullException; the options are not checked.
 */
using System;
using Siemens.Automation.DataExchange.Import;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class ImportInfo : IImportInfo
    {
        public ImportInfo(string filePath, ICoreObject targetFolder, ImportOptions importOptions)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(filePath));
            }

            FilePath = filePath;
            TargetFolder = targetFolder ?? throw new ArgumentNullException(nameof(targetFolder));
            ImportOptions = importOptions;
        }

        public string FilePath { get; }

        public ICoreObject TargetFolder { get; }

        public ImportOptions ImportOptions { get; }
    }
}
