/*
 * Converts a block's persisted signature descriptor data to and from XML. Export asks the block's
 * IPersistedSignatureDescriptorDeterminer, obtained from the supplement caching factory, for its
 * XML. Import first validates the whole document against an XSD read from the all-users file
 * service location. It then finds the single FailsafeCodedProtectionInformation element in the
 * root's default namespace and loads the determiner from it.
 */
using Siemens.Automation.Basics.FileService;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using FileService = Siemens.Automation.Basics.FileService.FileServiceFacade;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.SystemLibrary
{
    class SystemLibraryCodedProtectionImplementation : ISystemLibraryCodedProtection
    {
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFactory;

        // data/S7FP/Compiler/CodedProtection contains Welrator-Safety-Compiler-FailsafeCodedProtectionInformation.xsd
        private const string SchemaFilePath = "data\\S7FP\\Compiler\\CodedProtection";
        private const string SchemaFileName = "Welrator-Safety-Compiler-FailsafeCodedProtectionInformation.xsd";

        /// <summary>
        /// A null factory throws ArgumentNullException at construction rather than later on first
        /// use.
        /// </summary>
        internal SystemLibraryCodedProtectionImplementation(ISupplementCachingFailsafeObjectFactory supplementCachingFactory)
        {
            if (supplementCachingFactory is null)
                throw new ArgumentNullException(nameof(supplementCachingFactory));

            m_SupplementCachingFactory = supplementCachingFactory;
        }

        public XDocument ConvertPersistenceToXml(IOfflineBlockBase block)
        {
            return m_SupplementCachingFactory.Create<IPersistedSignatureDescriptorDeterminer>(block).ConvertToXml();
        }

        public void ConvertXmlToPersistence(IOfflineBlockBase block, XDocument libFile)
        {
            // Validation runs before anything is loaded, so a schema error leaves the determiner
            // untouched.
            ValidateXml(libFile);
            m_SupplementCachingFactory.Create<IPersistedSignatureDescriptorDeterminer>(block).LoadFromXml(GetCodedProtectionNode(block, libFile));
        }

        private XElement GetCodedProtectionNode(IOfflineBlockBase block, XDocument document)
        {
            XElement rootElement = document.Root;
            if (rootElement is null)
                throw new InvalidOperationException("Document has no root element.");

            // Descendants searches at every depth. SingleOrDefault yields null when no element
            // matches, which is reported below, but it throws InvalidOperationException when more
            // than one element matches.
            XElement safetyInfo = document.Descendants(rootElement.GetDefaultNamespace() + "FailsafeCodedProtectionInformation").SingleOrDefault();
            if (safetyInfo is null)
                throw new InvalidOperationException("CodedProtectionInformation not found for block " + block.BlockName + ".");

            return safetyInfo;
        }

        private void ValidateXml(XDocument libFile)
        {
            // A missing schema file becomes an FCodedProtectionException; more than one match
            // makes SingleOrDefault throw.
            var filePath = FileService.FileService.GetFiles(
                    FilePath.CreateFilePath(FileServiceStrategy.AllUsers, SchemaFilePath),
                    SchemaFileName)
                .SingleOrDefault();

            if (filePath is null)
                throw new FCodedProtectionException("The schema file Welrator-Safety-Compiler-FailsafeCodedProtectionInformation.xsd to validate the xml file was not found.");

            XmlSchemaSet schemas = new XmlSchemaSet();
            // CloseInput makes disposing the reader also close the stream that ReadFile returned.
            using (XmlReader reader = System.Xml.XmlReader.Create(FileService.FileService.ReadFile(filePath), new XmlReaderSettings { CloseInput = true }))
            {
                schemas.Add(string.Empty, reader);
            }

            ValidationEventHandler eventHandler = new ValidationEventHandler(ValidationEventHandler);
            // Passing false keeps schema info from being added to the XDocument. Warnings reach
            // the handler and are ignored; only errors stop validation.
            libFile.Validate(schemas, eventHandler, false);
        }

        /// <summary>
        /// The first error aborts validation with an XmlException carrying the validator's message.
        /// </summary>
        private void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error)
            {
                throw new XmlException("Schema error while reading signature persistence xml." + Environment.NewLine + e.Message);
            }
        }
    }
}
