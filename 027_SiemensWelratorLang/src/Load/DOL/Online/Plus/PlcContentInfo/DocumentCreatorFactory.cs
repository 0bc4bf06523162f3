using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockLogic.GeneralDocumentUtilities;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Instantiates <see cref="Document"/> based on the type of <see cref="SplDocument"/> used.
    /// This factory aware about the different type of documents and create <see cref="Document"/> based source type.
    /// </summary>
    /// <remarks>
    /// if elementType file type is library_instance, It extends the document and provides additional data about library.
    /// Other type(block_fb, Sfb,ob, db, Udt), the plain document provider is applicable(the document don't have additional details like library).
    /// </remarks>
    internal class DocumentCreatorFactory
    {
        
        /// <summary>
        /// This is the element name whose presence marks a user library record in controller XML.
        /// It must match the literal used in UserLibraryDocumentCreator.
        /// </summary>
        private const string s_UserLibraryElement = "IsUserLibraryElement";

        #region Methods

        /// <summary>
        /// The library path is used only when the feature toggle is on and the object is a user
        /// library type. Otherwise a plain record is built. Both paths move the key on by exactly
        /// one.
        /// </summary>
        internal Document CreateInstanceBasedDocument(SplDocument document, ISplDocumentHandleService documentHandleService, IDocumentUtilities documentUtilities, ref uint key)
        {
            ICoreObject documentCoreObject = documentHandleService.TryGetDocumentHandle(document.Id);
            // The toggle is checked first, so the library type test does not run while the feature
            // is off.
            if (FeatureDocuments.IsFeatureEnabled(SubFeatureDocuments.FeatureDoc_MigrationOfUserLibraries) && LibraryTypeHelper.IsUserLibraryType(documentCoreObject))
            {
                // The core object is handed over because the library export needs the instance,
                // and the parameterless constructor cannot make this call.
                return new UserLibraryDocumentCreator(documentCoreObject).CreateDocument(document, documentHandleService, documentUtilities, ref key);
            }

            return new DocumentCreator().CreateDocument(document, documentHandleService, documentUtilities, ref key);
        }

        internal Document CreateOnlineContentBasedDocument(XElement documentElement, uint key)
        {
            // This follows the same toggle rule as the offline path. With the toggle off, library
            // data in the XML is ignored and a plain record is built.
            if (FeatureDocuments.IsFeatureEnabled(SubFeatureDocuments.FeatureDoc_MigrationOfUserLibraries) && HasLibraryInfo(documentElement))
            {
                return new UserLibraryDocumentCreator().CreateDocument(documentElement, key);
            }

            return new DocumentCreator().CreateDocument(documentElement, key);
        }

        private static bool HasLibraryInfo(XElement documentElement)
        {
            // The whole element is turned into text, tags included, so an element with no content
            // still counts as library info.
            string userLibraryTypeInfo = documentElement.Element(s_UserLibraryElement)?.ToString();
            return !userLibraryTypeInfo.IsNullOrEmpty();
        }
        #endregion
    }
}
