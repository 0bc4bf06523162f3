/*
 * Builds plain Document records in two ways: from a live SplDocument, using the handle service and
 * document utilities, or from a serialized XML element. The first way reads name, unit and path
 * from the utilities and computes fingerprints through the base class. The second decodes the
 * Name, Unit and Path attributes and reads the Fingerprints child through the fingerprint
 * provider.
 */
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockLogic.GeneralDocumentUtilities;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using FeatureToggles=Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Responsible for creating basic <see cref="Document"/> instance and
    /// to create an <see cref="Document"/> object from <see cref="XElement"/> which is serialized.
    /// </summary>
    internal class DocumentCreator : AbstractDocumentCreator
    {
        #region Methods
        /// <summary>
        /// Key is passed by reference so that a caller creating many documents gets consecutive
        /// keys: with key 5, this document gets 5 and the caller's key becomes 6.
        /// </summary>
        internal override Document CreateDocument(SplDocument document, ISplDocumentHandleService documentHandleService,
            IDocumentUtilities documentUtilities, ref uint key)
        {
            // GetFingerprintInfos first computes fingerprints on the document's handle, so this
            // call has that side effect; a document without a handle gets an empty list.
            return
                new Document()
                {
                    Key = key++,
                    DocumentName = document.Name,
                    UnitName = documentUtilities.GetUnitName(document),
                    Path = documentUtilities.GetPath(document),
                    FingerprintInfos = GetFingerprintInfos(documentHandleService, document)
                };
           
        }

        /// <summary>
        /// Key is passed by value here: the caller supplies the serialized document's key and
        /// nothing is advanced.
        /// </summary>
        internal override Document CreateDocument(XElement documentElement, uint key)
        {
            // A missing attribute gives null through ?.Value, which goes to the decoder as it is;
            // a missing Fingerprints element passes null to the provider's read.
            return
                new Document()
                {
                    Key = key,
                    DocumentName = DecodeStringFromXml(documentElement.Attribute(c_Name)?.Value),
                    UnitName = DecodeStringFromXml(documentElement.Attribute(c_Unit)?.Value),
                    Path = DecodeStringFromXml(documentElement.Attribute(c_Path)?.Value),
                    FingerprintInfos = GetFingerprintInfosFromXContainer(documentElement.Element(c_Fingerprints)),
                };
        }
       #endregion
    }
}
