using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library.Support;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// Imports one document into a target environment. LibraryTypeInfo and TransferResult are read after
    /// ImportDocument, since some importers fill them only while importing.
    /// </summary>
    public interface IDocumentImporter
    {
        IList<IBrowsable> ImportDocument(string fileFullPath, IBrowsable targetEnvironment, NameObjectCollection additionalParameters = null);

        LibraryTypeInfo LibraryTypeInfo { get; }

        BaseTransferResult TransferResult { get; }
    }
}
