using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.FingerprintService.Serialization;
using FormatNames = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcEntityFingerprintProvider.FingerprintXmlFormatNames;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Hands out the XML-side fingerprint provider of a PLC entity (a block, a document, a tag table): a new one on
    /// each call, unbound, that is filled by its ReadDestinationData or by the fingerprints set on it.
    /// </summary>
    internal sealed class PlcFingerprintsProviderFactory : VelvoTroEntityProviderFactory
    {
        public static PlcFingerprintsProviderFactory Instance { get; } = new PlcFingerprintsProviderFactory();

        private PlcFingerprintsProviderFactory()
        {
        }

        /// <summary>A provider for an XML destination; null for any other kind of destination.</summary>
        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (destination is XElement || (destination == null && typeof(T) == typeof(XElement)))
            {
                return new PlcFingerprintsProvider();
            }
            return null;
        }
    }

    /// <summary>
    /// The fingerprints of a PLC entity in XML: one Fingerprint element (Id, Enabled, Data in base 64) per valid
    /// fingerprint in the Fingerprints element, its fragments as the fingerprint service writes them.
    /// </summary>
    internal sealed class PlcFingerprintsProvider : VelvoTroEntityProvider<XElement>, IFingerprintInfoContainer
    {
        public string ProviderId => FormatNames.FingerprintContainerId;

        public IEnumerable<IFingerprintInfo> FingerprintInfos { get; set; }

        /// <summary>Adds the valid fingerprints to the element; false where the provider holds none.</summary>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (destinationData == null)
            {
                throw new ArgumentNullException(nameof(destinationData));
            }
            if (FingerprintInfos == null)
            {
                return false;
            }

            foreach (IFingerprintInfo fingerprint in FingerprintInfos.Where(info => info != null && info.IsValid))
            {
                var element = new XElement(FormatNames.FingerprintElement,
                    new XAttribute(FormatNames.FingerprintIdAttribute, fingerprint.Id),
                    new XAttribute(FormatNames.EnabledAttribute, fingerprint.IsEnabled));
                if (fingerprint.Data != null)
                {
                    element.Add(new XAttribute(FormatNames.DataAttribute, Convert.ToBase64String(fingerprint.Data)));
                }
                FragmentsXmlSerializationHelper.WriteFragmentsTo(element,
                    fingerprint.Fragments?.Select(fragment => new KeyValuePair<int, byte[]>(fragment.Id, fragment.RawData)));
                destinationData.Add(element);
            }
            return true;
        }

        /// <summary>Replaces the fingerprints with those of the element; none (and false) for a missing element.</summary>
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            FingerprintInfos = null;
            if (destinationData == null)
            {
                return false;
            }

            FingerprintInfos = destinationData.Elements(FormatNames.FingerprintElement).Select(element =>
            {
                string data = (string)element.Attribute(FormatNames.DataAttribute);
                return (IFingerprintInfo)new FingerprintInfo
                {
                    Id = (string)element.Attribute(FormatNames.FingerprintIdAttribute),
                    IsValid = true,
                    IsEnabled = (bool?)element.Attribute(FormatNames.EnabledAttribute) ?? false,
                    Data = data != null ? Convert.FromBase64String(data) : null,
                    Fragments = FragmentsXmlSerializationHelper.ReadFragmentsFrom(element)?
                        .Select(fragment => (IFingerprintFragment)new FingerprintFragment { Id = fragment.Key, RawData = fragment.Value })
                        .ToList()
                };
            }).ToList();
            return true;
        }
    }
}
