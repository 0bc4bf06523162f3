using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.GeneralDocumentUtilities;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Responsible for creating <see cref="UserLibraryDocumentCreator"/> instance and
    /// to create an <see cref="UserLibraryDocumentCreator"/> object from <see cref="XElement"/> which is serialized.
    /// </summary>
    internal class UserLibraryDocumentCreator : AbstractDocumentCreator
    {
        /// <summary>
        /// Constructor to create <see cref="UserLibraryDocumentCreator"/>
        /// Used while creating online document infos(from plc content)
        /// </summary>
        public UserLibraryDocumentCreator() : base()
        {

        }

        /// <summary>
        /// Constructor to create <see cref="UserLibraryDocumentCreator"/>
        /// Used while creating instance based(for FC many, SFC many, FB many, SFB many) document infos
        /// </summary>
        /// <param name="instanceCoreObject">the coreobject of the UserLibrary many instance.
        /// This parameter will be used to get library info for instance based documents</param>
        public UserLibraryDocumentCreator(ICoreObject instanceCoreObject) : base()
        {
            // Set only by this constructor. The offline CreateDocument needs it, and the XML path
            // does not.
            InstanceCoreObject = instanceCoreObject;
        }

        private ICoreObject InstanceCoreObject { get; }

        internal override Document CreateDocument(SplDocument document,
            ISplDocumentHandleService documentHandleService,
            IDocumentUtilities documentUtilities, ref uint key)
        {
            // An instance made with the parameterless constructor can only build records from XML.
            // Calling this overload on it throws here, before the key is touched.
            if (InstanceCoreObject == null)
            {
                throw new InvalidOperationException("Instance core object should not be null. Use parameterized constructor");
            }

            // The library info is exported before the record is built, so an export failure leaves
            // the key unchanged.
            string libraryInfo = GetLibraryInfo();

            return
                new UserLibraryDocument()
                {
                    Key = key++,
                    DocumentName = document.Name,
                    UnitName = documentUtilities.GetUnitName(document),
                    Path = documentUtilities.GetPath(document),
                    FingerprintInfos = GetFingerprintInfos(documentHandleService, document),
                    UserLibraryTypeInfo = libraryInfo,
                };
        }

        /// <summary>
        /// The library type information is exported as XML text in the mode for advanced
        /// instance-specific download.
        /// </summary>
        private string GetLibraryInfo()
        {
            StringBuilder libraryInfoBuilder = new StringBuilder();
            // Output goes through the writer chain into the StringBuilder. Reading stringWriter
            // gives the text the XML writer has passed on to it.
            TextWriter stringWriter = new StringWriter(libraryInfoBuilder);
            XmlTextWriter userLibraryXmlDataWriter = new XmlTextWriter(stringWriter);
            ((ILibraryTypeHelperExpImportUpDownloadFacade)LibraryTypeHelperFacade.Instance).ExportLibraryTypeInformation(
                PlcLanguages.BlockLogic.ExportMode.InstanceSpecificForDownloadAdvanced, InstanceCoreObject,
                userLibraryXmlDataWriter);
            return stringWriter.ToString();
        }

        /// <summary>
        /// UserLibraryTypeInfo keeps the raw markup of the element, tags included, not its inner
        /// value. The literal must match the element name used by the factory.
        /// </summary>
        internal override Document CreateDocument(XElement documentElement, uint key)
        {
            return new UserLibraryDocument()
            {
                Key = key,
                DocumentName = DecodeStringFromXml(documentElement.Attribute(c_Name)?.Value),
                UnitName = DecodeStringFromXml(documentElement.Attribute(c_Unit)?.Value),
                Path = DecodeStringFromXml(documentElement.Attribute(c_Path)?.Value),
                FingerprintInfos = GetFingerprintInfosFromXContainer(documentElement.Element(c_Fingerprints)),
                UserLibraryTypeInfo = documentElement.Element("IsUserLibraryElement")?.ToString(),
            };
        }
    }
}
