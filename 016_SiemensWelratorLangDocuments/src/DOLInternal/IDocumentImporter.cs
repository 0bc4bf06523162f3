/*
 * Public service contract, registered under the DlcServiceId shown, for importing documents. It
 * takes a feedback context through Initialize, runs an import described by IImportInfo, and
 * returns an IImportResult.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Document importer interface.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.Lang.Documents.DOL.DocumentImporter")]
    public interface IDocumentImporter
    {
        void Initialize(IFeedbackContext feedbackContext);

        IImportResult Import(IImportInfo importInfo);

        /// <summary>
        /// Reports success as a bool and hands back the created objects through the out list,
        /// whereas Import wraps both in IImportResult.
        /// </summary>
        bool ImportNamedValueTypeDocuments(ICoreObject targetFolder, string selectedFilePath, out IList<ICoreObject> importedObjects);
    }
}
