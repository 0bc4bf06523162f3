/*
 * Loads the driver-block B-signature repository XML and answers lookups of B-signature values by
 * block version guid, variable name, fixed B-signature type and array index. On first access,
 * BSignatureContainers reads the whole file through GetFileStream and caches one container per
 * block element. Every lookup then goes through that cache, and Clear drops it so the next lookup
 * reads the file again. Subclasses can override GetFileStream to take the XML from somewhere other
 * than the application-data file.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Automation.Basics.FileService;
    using Interface.Compiler.Plus.CodedProtection;

    /// <summary>
    /// Provides access to the BSignature XML (DriverBlocksBSignatureRepository.xml)
    /// </summary>
    internal class DriverBlocksBSignatureRepositoryReader : IDriverBlocksBSignatureRepositoryReader
    {
        protected const string BSignatureElement = "BSignature";
        private const string BlockNameAttribute = "BlockName";
        private const string BSignatureNameAttribute = "Name";
        private const string IdentifierAttribute = "VersionGuid";
        protected const string ArrayIndexAttribute = "ArrayIndex";
        protected const string FailsafeFixedBSignatureTypeAttribute = "FailsafeFixedBSignatureType";
        /// <summary>
        /// Null until the first access to BSignatureContainers, and null again after Clear; it is
        /// loaded lazily only through that property.
        /// </summary>
        private List<BSignatureContainerData> m_BSignatureContainers;
        private string m_XmlFilePath;
        private string m_RepositoryFileName;

        /// <summary>
        /// The path is relative to the ApplicationData location of the file service, and the file
        /// name is matched inside that folder by ResolveDataFile.
        /// </summary>
        public DriverBlocksBSignatureRepositoryReader(string xmlPath = @"data\S7FP\BusinessLogic\CodedProtection", string repositoryFileName = "DriverBlocksBSignatureRepository.xml")
        {
            this.m_XmlFilePath = xmlPath;
            this.m_RepositoryFileName = repositoryFileName;
        }

        /// <summary>
        /// The stream and reader are disposed as soon as the document is parsed, so every container
        /// is fully built in memory before it is returned.
        /// </summary>
        private List<BSignatureContainerData> ReadBSignatures()
        {
            var bSignaturesContainers = new List<BSignatureContainerData>();

            using (var fileStream = GetFileStream())
            using (var reader = XmlReader.Create(fileStream))
            {
                var document = XDocument.Load(reader);
                ReadElements(document, bSignaturesContainers);
            }

            return bSignaturesContainers;
        }

        /// <summary>
        /// The base version opens the single file found by ResolveDataFile, which throws if that
        /// file does not exist.
        /// </summary>
        protected virtual Stream GetFileStream()
        {
            return FileServiceFacade.FileService.ReadFile(this.ResolveDataFile());
        }

        public int ResolveBSignature(Guid versionGuid, string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex = -1)
        {
            // A missing version guid or a missing matching entry both throw
            // FunctionalSignatureException; arrayIndex defaults to -1 when the caller does not
            // pass one.
            return this.GetBSignatureContainerData(versionGuid).GetBSignature(variableName, fixedBSignatureType, arrayIndex).Value;
        }

        public bool TryResolveBSignature(Guid versionGuid, string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex, out int bSignatureValue)
        {
             BSignatureData data;
             // Only the lookup inside the container is tried here: an unknown version guid still
             // throws from GetBSignatureContainerData instead of returning false.
             if (this.GetBSignatureContainerData(versionGuid).TryGetBSignature(variableName, fixedBSignatureType, arrayIndex, out data))
             {
                 bSignatureValue = data.Value;
                 return true;
             }

             // On a miss, the out value is -1 and the method returns false.
             bSignatureValue = -1;
            return false;
        }

        public IEnumerable<BSignatureContainerData> BSignatureContainers
        {
            get
            {
                // The first read fills the cache. Later reads return the same list until Clear
                // sets it back to null.
                if (this.m_BSignatureContainers == null)
                {
                    this.m_BSignatureContainers = ReadBSignatures();
                }

                return this.m_BSignatureContainers;
            }
        }

        /// <summary>
        /// Unlike BSignatureContainers, this is not cached. Each enumeration opens and parses the
        /// stream again, and the iterator disposes that stream only when enumeration ends or is
        /// abandoned.
        /// </summary>
        public IEnumerable<Guid> InvolvedVersionGuids
        {
            get
            {
                using (var fileStream = GetFileStream())
                using (var xmlReader = XmlReader.Create(fileStream))
                {
                    var xDocument = XDocument.Load(xmlReader);
                    foreach (var arrayBlockElement in xDocument.Descendants(BlockNameAttribute))
                    {
                        ValidateAttribute(arrayBlockElement, IdentifierAttribute);
                        // A block element without a VersionGuid attribute throws
                        // FunctionalSignatureException, and a value that is not a valid guid makes
                        // Guid.Parse throw FormatException.
                        yield return Guid.Parse(arrayBlockElement.Attribute(IdentifierAttribute).Value);
                    }
                }
            }
        }

        public void Clear()
        {
            // Only the cache is reset; the next access to BSignatureContainers reads the
            // repository again.
            this.m_BSignatureContainers = null;
        }

        private BSignatureContainerData GetBSignatureContainerData(Guid versionGuid)
        {
            // This may trigger the lazy load of the whole file on first use.
            var bSignatureContainerData = this.ResolveBSignatureContainerData(versionGuid);
            if (bSignatureContainerData == null)
            {
                throw new FunctionalSignatureException(string.Format(CultureInfo.InvariantCulture,
                    "No bsignature container found matching the version guid {0}.", versionGuid));
            }

            return bSignatureContainerData;
        }

        private BSignatureContainerData ResolveBSignatureContainerData(Guid versionGuid)
        {
            var elements = this.BSignatureContainers.Where(t => t.VersionGuid.Equals(versionGuid));
            // Two containers with the same version guid make the data invalid, so this throws
            // InvalidDataException before SingleOrDefault could throw its own exception.
            if (elements.Count() > 1)
            {
                throw new InvalidDataException(string.Format(
                    CultureInfo.InvariantCulture,
                    "The BSignatureContainers contain more than one unique resource for the same element ({0})",
                    elements.ElementAt(0).VersionGuid));
            }

            // With zero matches this returns null, which GetBSignatureContainerData turns into a
            // FunctionalSignatureException.
            return elements.SingleOrDefault();
        }

        private FilePath ResolveDataFile()
        {
            // SingleOrDefault throws if the folder yields more than one file for the name, and
            // returns null if it yields none.
            var dataPath =
                FileServiceFacade.FileService.GetFiles(FilePath.CreateFilePath(FileServiceStrategy.ApplicationData, this.m_XmlFilePath),
                    this.m_RepositoryFileName).SingleOrDefault();

            if (dataPath == null)
            {
                throw new FunctionalSignatureException("The file " + m_RepositoryFileName + " could not be found.");
            }

            return dataPath;
        }

        private void ReadElements(XDocument xDocument, List<BSignatureContainerData> bSignatureContainers)
        {
            // Each element named by BlockNameAttribute starts a new container, and the
            // B-signatures below it are attached to the container added last, so container order
            // follows document order.
            foreach (var blockNameElement in xDocument.Descendants(BlockNameAttribute))
            {
                ValidateAttribute(blockNameElement, IdentifierAttribute);
                bSignatureContainers.Add(new BSignatureContainerData(Guid.Parse(blockNameElement.Attribute(IdentifierAttribute).Value)));

                // DescendantsAndSelf would also include the block element itself, but only if its
                // name matched BSignatureElement.
                foreach (var bSignatureElement in blockNameElement.DescendantsAndSelf(BSignatureElement))
                {
                    // All three attributes must be present, or FunctionalSignatureException is
                    // thrown before any value is parsed.
                    ValidateAttribute(bSignatureElement, BSignatureNameAttribute);
                    ValidateAttribute(bSignatureElement, ArrayIndexAttribute);
                    ValidateAttribute(bSignatureElement, FailsafeFixedBSignatureTypeAttribute);

                    // The array index is passed on as the raw attribute string, while the
                    // element's text content must parse as an int, or int.Parse throws.
                    bSignatureContainers.Last().AddBSignature(
                        bSignatureElement.Attribute(BSignatureNameAttribute).Value,
                        ResolveFixedBSignatureType(bSignatureElement.Attribute(FailsafeFixedBSignatureTypeAttribute).Value),
                        bSignatureElement.Attribute(ArrayIndexAttribute).Value,
                        int.Parse(bSignatureElement.Value));
                }
            }
        }

        private FailsafeFixedBSignatureType ResolveFixedBSignatureType(string fixedType)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not in FailsafeFixedBSignatureType.
            return (FailsafeFixedBSignatureType)Enum.Parse(typeof(FailsafeFixedBSignatureType), fixedType);
        }

        private void ValidateAttribute(XElement element, string attributeName)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // A missing attribute is reported as FunctionalSignatureException; the message names
            // the attribute that was requested.
            if (element.Attribute(attributeName) == null)
            {
                throw new FunctionalSignatureException("No attribute " + attributeName + " exists on element " + BlockNameAttribute + ".");
            }
        }
    }
}
