/*
 * Reads an XML repository of driver-block B-signatures on first use and answers lookups against it
 * for the life of the instance. The first read of BSignatureContainers calls ReadBSignatures. That
 * method opens the stream from the overridable GetFileStream, loads it into an XDocument and turns
 * each BlockName element into a container keyed by its VersionGuid attribute, filled with the
 * BSignature elements beneath it. ResolveBSignature and TryResolveBSignature first find the
 * container for a GUID, which must exist in both cases, and then look up the entry inside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.Basics.FileService;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess {
    internal class DriverBlocksBSignatureRepositoryReader : IDriverBlocksBSignatureRepositoryReader {
        /// <summary>
        /// Null until the BSignatureContainers getter first runs. After that the parsed list is
        /// reused and the file is never read again.
        /// </summary>
        private List<BSignatureContainerData> m_BSignatureContainers;
        /// <summary>
        /// Relative folder that ResolveDataFile resolves under the install location using
        /// FileServiceStrategy.Install.
        /// </summary>
        private const string XmlFilePath = @"data\S7FP\Convert\CodedProtectionV13";
        private const string BSignatureElement = "BSignature";
        /// <summary>
        /// Despite its name, this is used as an element name in ReadElements and is not read as an
        /// attribute.
        /// </summary>
        private const string BlockNameAttribute = "BlockName";
        private const string BSignatureNameAttribute = "Name";
        private const string IdentifierAttribute = "VersionGuid";
        private const string ArrayIndexAttribute = "ArrayIndex";
        private const string FailsafeFixedBSignatureTypeAttribute = "FailsafeFixedBSignatureType";
        private const string RepositoryFileName = "DriverBlocksBSignatureRepository.xml";

        /// <summary>
        /// The first access parses the whole repository, so any file or format error surfaces on
        /// the first lookup rather than at construction.
        /// </summary>
        private IEnumerable<BSignatureContainerData> BSignatureContainers {
            get {
                if (m_BSignatureContainers == null) {
                    m_BSignatureContainers = ReadBSignatures();
                }
                return m_BSignatureContainers;
            }
        }

        private List<BSignatureContainerData> ReadBSignatures() {
            List<BSignatureContainerData> bSignatureContainers = new List<BSignatureContainerData>();

            // Both the stream from GetFileStream and the XmlReader are disposed once the document
            // is loaded. Overrides must return a stream this method may close.
            using (Stream fileStream = GetFileStream()) {
                using (var reader = System.Xml.XmlReader.Create(fileStream)) {
                    var xDocument = XDocument.Load(reader);

                    ReadElements(xDocument, bSignatureContainers);
                }
            }
            return bSignatureContainers;
        }

        protected virtual Stream GetFileStream() {
            return Automation.Basics.FileService.FileServiceFacade.FileService.ReadFile(ResolveDataFile());
        }
 
        /// <summary>
        /// The default arrayIndex of -1 is the index passed when the caller gives none. A missing
        /// container or a missing entry both throw FunctionalSignatureException.
        /// </summary>
        public int ResolveBSignature(Guid versionGuid, string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex = -1) {
            return GetBSignatureContainerData(versionGuid)
                .GetBSignature(variableName, fixedBSignatureType, arrayIndex)
                .Value;
        }

        public bool TryResolveBSignature(Guid versionGuid, string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex, out int bSignatureValue) {
            BSignatureData bSignatureData;
            // Only a missing entry gives false. An unknown version GUID still throws from
            // GetBSignatureContainerData.
            if(GetBSignatureContainerData(versionGuid).TryGetBSignature(variableName, fixedBSignatureType, arrayIndex, out bSignatureData)) {
                bSignatureValue = bSignatureData.Value;
                return true;
            }
            // -1 is the value handed back on a miss.
            bSignatureValue = -1;
            return false;
        }

        private BSignatureContainerData GetBSignatureContainerData(Guid versionGuid) {
            BSignatureContainerData foundContainer = ResolveBSignatureContainerData(versionGuid);
            if (foundContainer == null) {
                throw new FunctionalSignatureException(string.Format("No bsignature container found matching the version guid {0}.", versionGuid));
            }
            return foundContainer;
        }

        private BSignatureContainerData ResolveBSignatureContainerData(Guid versionGuid) {
            // Where is deferred, so Count and SingleOrDefault below each enumerate the cached list
            // again.
            IEnumerable<BSignatureContainerData> foundContainers = BSignatureContainers.Where(t => t.VersionGuid.Equals(versionGuid));

            // Two containers with the same GUID raise InvalidDataException. Zero containers make
            // SingleOrDefault return null, which the caller turns into a
            // FunctionalSignatureException.
            if (foundContainers.Count() > 1) {
                throw new InvalidDataException(string.Format("The BSignatureContainers contain more than one unique ressource for the same element ({0})", foundContainers.ElementAt(0).VersionGuid));
            }
            return foundContainers.SingleOrDefault();
        }

        private FilePath ResolveDataFile() {
            // If more than one file matches, SingleOrDefault throws InvalidOperationException. No
            // match leads to the exception below.
            FilePath dataFile = FileServiceFacade.FileService.GetFiles(FilePath.CreateFilePath(FileServiceStrategy.Install, XmlFilePath), RepositoryFileName).SingleOrDefault();
            if (dataFile == null) {
                throw new FunctionalSignatureException(string.Format("The file {0} could not be found.", RepositoryFileName));
            }
            return dataFile;
        }

        private void ReadElements(XDocument xDocument, List<BSignatureContainerData> bSignatureContainers) {
            // Descendants finds BlockName elements at any depth. Each one adds a container, even
            // if it holds no BSignature children.
            foreach (XElement blockNameElement in xDocument.Descendants(BlockNameAttribute)) {
                // Guid.Parse below throws FormatException when the attribute is present but is not
                // a GUID.
                ValidateAttribute(blockNameElement, IdentifierAttribute);

                bSignatureContainers.Add(new BSignatureContainerData(Guid.Parse(blockNameElement.Attribute(IdentifierAttribute).Value)));

                foreach (XElement bSignatureElement in blockNameElement.DescendantsAndSelf(BSignatureElement)) {
                    ValidateAttribute(bSignatureElement, BSignatureNameAttribute);
                    ValidateAttribute(bSignatureElement, ArrayIndexAttribute);
                    ValidateAttribute(bSignatureElement, FailsafeFixedBSignatureTypeAttribute);

                    // Last() is the container just added for this BlockName. The element's text is
                    // the signature value, and int.Parse throws on non-numeric or out-of-range
                    // text. The array index is passed on as the raw attribute string.
                    bSignatureContainers.Last().AddBSignature(bSignatureElement.Attribute(BSignatureNameAttribute).Value, ResolveFixedBSignatureType(bSignatureElement.Attribute(FailsafeFixedBSignatureTypeAttribute).Value), bSignatureElement.Attribute(ArrayIndexAttribute).Value, int.Parse(bSignatureElement.Value));
                }
            }
        }

        private FailsafeFixedBSignatureType ResolveFixedBSignatureType(string fixedType) {
            // Enum.Parse is case-sensitive and also accepts numeric strings. An unknown name
            // throws ArgumentException.
            return (FailsafeFixedBSignatureType) Enum.Parse(typeof(FailsafeFixedBSignatureType), fixedType);
        }
        
        private void ValidateAttribute(XElement element, string attributeName) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }

            // A missing attribute stops the whole repository load with
            // FunctionalSignatureException.
            if (element.Attribute(attributeName) == null) {
                throw new FunctionalSignatureException("No attribute " + attributeName + " exists on element BlockName.");
            }
        }
    }
}
