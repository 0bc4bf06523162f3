/*
 * Declares factory calls for the parts of a document import: document importers chosen by
 * extension, library information reading, converters, type object creators, document validators,
 * and separate validator providers for creating a type and for creating a version from documents.
 */
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The document handler factory, as its users call it.
    /// </summary>
    public interface IDocumentHandlerFactory
    {
        /// <summary>Null when no importer handles the document extension.</summary>
        IDocumentImporter CreateDocumentImporter(string documentExtension);

        ILibraryInformationProvider CreateLibraryInformationProvider();

        global::Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ILibToBlockAldeDorConverter CreateLibToBlockAldeDorConverter();

        global::Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.IPnvBlockImporter CreatePnvBlockImporter();

        /// <summary>
        /// The creator it gives is built for the given library type info and core object.
        /// </summary>
        global::Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ITypeObjectCreator CreateTypeObjectCreator(global::Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryTypeInfo libraryTypeInfo, global::Siemens.Automation.ObjectFrame.ICoreObject coreObject);

        global::Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportDocumentValidator.IImportDocumentValidator CreateImportDocumentValidator();

        /// <summary>
        /// Both this call and the next give the same interface, one provider for creating a type
        /// and one for creating a version.
        /// </summary>
        ICreateFromDocumentsValidatorProvider CreateTypeFromDocumentsValidatorProvider();

        ICreateFromDocumentsValidatorProvider CreateVersionFromDocumentsValidatorProvider();
    }
}
