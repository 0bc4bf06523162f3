/*
 * Turns a controller target's documents into XML and back. A factory hands out a new, empty
 * PlcDocumentProvider for each XML destination. WriteDestinationData adds one Document element per
 * document in DocumentContainer, and ReadDestinationData rebuilds that container's document list
 * from such elements. Each document's fingerprints are nested as a fingerprint container element.
 * They are written and read by a PlcFingerprintsProvider, so they share the format used for
 * fingerprints elsewhere in the PLC content.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Hands out the XML-side documents provider of a controller target: a new one on each call, with no documents,
    /// that is filled by PlcEntityDocuments from the target or by its ReadDestinationData.
    /// </summary>
    internal sealed class PlcDocumentProviderFactory : VelvoTroEntityProviderFactory
    {
        public static PlcDocumentProviderFactory Instance { get; } = new PlcDocumentProviderFactory();

        private PlcDocumentProviderFactory()
        {
        }

        /// <summary>A documents provider for an XML destination; null for any other kind of destination.</summary>
        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            // The null case covers a caller that asks for a provider by the destination type
            // alone, before any element exists.
            if (destination is XElement || (destination == null && typeof(T) == typeof(XElement)))
            {
                return new PlcDocumentProvider();
            }
            return null;
        }
    }

    /// <summary>
    /// The documents of a target and their XML form: one Document element per document (key, name, unit, folder
    /// path), with the library type information as its LibraryTypeInfo child and its fingerprints.
    /// </summary>
    internal sealed class PlcDocumentProvider : VelvoTroEntityProvider<XElement>, VelvoTroTargetDocuments
    {
        private const string DocumentElement = "Document";
        private const string LibraryTypeInfoElement = "LibraryTypeInfo";
        private const string KeyAttribute = "Key";
        private const string NameAttribute = "Name";
        private const string UnitAttribute = "Unit";
        private const string PathAttribute = "Path";

        public string ProviderId => "Documents";

        /// <summary>
        /// The provider owns this container, and ReadDestinationData replaces its Documents list
        /// rather than adding to it.
        /// </summary>
        public VelvoTroDocumentContainer DocumentContainer { get; } = new VelvoTroDocumentContainer();

        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (destinationData == null)
            {
                throw new ArgumentNullException(nameof(destinationData));
            }

            foreach (VelvoTroDocument document in DocumentContainer.Documents)
            {
                // Key and Name are always written, and a null name is written as empty, so it
                // reads back as an empty string rather than null.
                var element = new XElement(DocumentElement,
                    new XAttribute(KeyAttribute, document.Key),
                    new XAttribute(NameAttribute, document.DocumentName ?? string.Empty));
                // Unit, Path and library type info are written only when set, and a missing one
                // reads back as null.
                if (document.UnitName != null)
                {
                    element.Add(new XAttribute(UnitAttribute, document.UnitName));
                }
                if (document.Path != null)
                {
                    element.Add(new XAttribute(PathAttribute, document.Path));
                }
                if (document.UserLibraryTypeInfoBlob != null)
                {
                    element.Add(new XElement(LibraryTypeInfoElement, document.UserLibraryTypeInfoBlob));
                }
                if (document.FingerprintInfoContainer != null)
                {
                    // A document whose container holds a null fingerprint list still gets this
                    // element, empty, and reads back with an empty list rather than no container.
                    var fingerprints = new XElement(PlcEntityFingerprintProvider.FingerprintXmlFormatNames.FingerprintContainerId);
                    new PlcFingerprintsProvider { FingerprintInfos = document.FingerprintInfoContainer.FingerprintInfos }.WriteDestinationData(null, fingerprints);
                    element.Add(fingerprints);
                }
                destinationData.Add(element);
            }
            return true;
        }

        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (destinationData == null)
            {
                return false;
            }

            // ToList builds the new PlcDocument objects once, so later enumeration does not re-run
            // the parsing; a Document element without a Key reads as key 0.
            DocumentContainer.Documents = destinationData.Elements(DocumentElement).Select(element =>
            {
                var document = new PlcDocument
                {
                    Key = (uint?)element.Attribute(KeyAttribute) ?? 0u,
                    DocumentName = (string)element.Attribute(NameAttribute) ?? string.Empty,
                    UnitName = (string)element.Attribute(UnitAttribute),
                    Path = (string)element.Attribute(PathAttribute),
                    UserLibraryTypeInfoBlob = (string)element.Element(LibraryTypeInfoElement)
                };
                XElement fingerprints = element.Element(PlcEntityFingerprintProvider.FingerprintXmlFormatNames.FingerprintContainerId);
                // Without a fingerprint element, the document's FingerprintInfoContainer stays
                // null.
                if (fingerprints != null)
                {
                    var provider = new PlcFingerprintsProvider();
                    provider.ReadDestinationData(null, fingerprints);
                    document.FingerprintInfoContainer = new FingerprintInfoContainer { FingerprintInfos = provider.FingerprintInfos };
                }
                return (VelvoTroDocument)document;
            }).ToList();
            return true;
        }
    }
}
