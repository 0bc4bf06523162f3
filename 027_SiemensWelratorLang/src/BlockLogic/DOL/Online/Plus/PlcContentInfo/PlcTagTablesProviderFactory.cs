/*
 * Turns a controller target's tag tables and retain memory settings into XML and back. A factory
 * hands out a new PlcTagTablesProvider for each XML destination. WriteDestinationData emits one
 * Unit element per container, each holding its TagTable elements, followed by one Retain element
 * per address range. ReadDestinationData rebuilds both dictionaries from those elements, looking
 * them up by name, so element order does not matter. Enum values are written as their member names
 * and parsed back with Enum.Parse. A tag's area is written as its int value, so tags can be
 * regrouped by area on reading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Hands out the XML-side tag tables provider of a controller target: a new one on each call, with no containers,
    /// that is filled by PlcEntityAllTagTables from the target or by its ReadDestinationData.
    /// </summary>
    internal sealed class PlcTagTablesProviderFactory : VelvoTroEntityProviderFactory
    {
        public static PlcTagTablesProviderFactory Instance { get; } = new PlcTagTablesProviderFactory();

        private PlcTagTablesProviderFactory()
        {
        }

        /// <summary>A tag tables provider for an XML destination; null for any other kind of destination.</summary>
        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (destination is XElement || (destination == null && typeof(T) == typeof(XElement)))
            {
                return new PlcTagTablesProvider();
            }
            return null;
        }
    }

    /// <summary>
    /// The tag tables of a target and their XML form: one Unit element per container (by unit name), in it one
    /// TagTable element per table (name, default flag, access, load-relevant change, the last change of each area and
    /// the table's fingerprints) with one Tag element per tag (name, area, local id, user type name); one Retain
    /// element per address range with its retain memory size.
    /// </summary>
    internal sealed class PlcTagTablesProvider : VelvoTroEntityProvider<XElement>, VelvoTroTargetTagTables
    {
        private const string UnitElement = "Unit";
        private const string TagTableElement = "TagTable";
        private const string TagElement = "Tag";
        private const string AreaElement = "Area";
        private const string RetainElement = "Retain";
        private const string NameAttribute = "Name";
        private const string DefaultAttribute = "IsDefault";
        private const string AccessAttribute = "Access";
        private const string LoadRelevantModifiedAttribute = "LastLoadRelevantModified";
        private const string AreaAttribute = "Area";
        private const string LidAttribute = "Lid";
        private const string UserTypeAttribute = "UserDefinedTypeName";
        private const string LastModifiedAttribute = "LastModified";
        private const string RangeAttribute = "Range";
        private const string SizeAttribute = "Size";

        public string ProviderId => "TagTables";

        /// <summary>
        /// Starts empty; ReadDestinationData replaces the whole dictionary, and
        /// WriteDestinationData treats null as empty.
        /// </summary>
        public IReadOnlyDictionary<string, VelvoTroTagTablesContainer> TagTablesContainers { get; set; } = new Dictionary<string, VelvoTroTagTablesContainer>();

        /// <summary>
        /// Null until set or read; writing skips it when null, and reading always sets it, empty
        /// when there are no Retain elements.
        /// </summary>
        public IReadOnlyDictionary<SimaticAddressRange, int> RetainMemorySettings { get; set; }

        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (destinationData == null)
            {
                throw new ArgumentNullException(nameof(destinationData));
            }

            foreach (VelvoTroTagTablesContainer container in (TagTablesContainers ?? new Dictionary<string, VelvoTroTagTablesContainer>()).Values)
            {
                // A null unit name is written as an empty string, which is also what a missing
                // Name attribute reads back as.
                var unit = new XElement(UnitElement, new XAttribute(NameAttribute, container.UnitName ?? string.Empty));
                foreach (VelvoTroTagTable table in container.TagTables.Values)
                {
                    unit.Add(WriteTagTable(table));
                }
                destinationData.Add(unit);
            }

            foreach (KeyValuePair<SimaticAddressRange, int> retain in RetainMemorySettings ?? new Dictionary<SimaticAddressRange, int>())
            {
                // The range enum is written through ToString as its member name, which Enum.Parse
                // in ReadDestinationData reads back; the parse is case-sensitive.
                destinationData.Add(new XElement(RetainElement, new XAttribute(RangeAttribute, retain.Key), new XAttribute(SizeAttribute, retain.Value)));
            }
            return true;
        }

        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (destinationData == null)
            {
                return false;
            }

            // The containers are collected locally and assigned only after every unit has been
            // read, so a failure part way leaves the previous TagTablesContainers in place.
            var containers = new Dictionary<string, VelvoTroTagTablesContainer>();
            foreach (XElement unit in destinationData.Elements(UnitElement))
            {
                VelvoTroTagTablesContainer container = PlcTagTablesContainerFactory.Instance.Create((string)unit.Attribute(NameAttribute) ?? string.Empty);
                foreach (XElement tableElement in unit.Elements(TagTableElement))
                {
                    VelvoTroTagTable table = ReadTagTable(tableElement, container);
                    // Tables are keyed by name, so two TagTable elements with the same name in one
                    // unit make Dictionary.Add throw; duplicate unit keys do the same at the next
                    // Add.
                    container.TagTables.Add(table.Name, table);
                }
                containers.Add(container.UnitName, container);
            }
            TagTablesContainers = containers;

            // A duplicate range makes ToDictionary throw, and a Retain element without a Size
            // attribute throws in the int conversion.
            RetainMemorySettings = destinationData.Elements(RetainElement).ToDictionary(
                retain => (SimaticAddressRange)Enum.Parse(typeof(SimaticAddressRange), (string)retain.Attribute(RangeAttribute)),
                retain => (int)retain.Attribute(SizeAttribute));
            return true;
        }

        private static XElement WriteTagTable(VelvoTroTagTable table)
        {
            // LINQ to XML writes the DateTime in round-trip form and the bool as true or false,
            // which the nullable casts in ReadTagTable parse back.
            var element = new XElement(TagTableElement,
                new XAttribute(NameAttribute, table.Name ?? string.Empty),
                new XAttribute(DefaultAttribute, table.IsDefault),
                new XAttribute(LoadRelevantModifiedAttribute, table.LastLoadRelevantModified));
            // Access is left out when unset, and a missing attribute reads back as a null
            // AccessQualifier.
            if (table.AccessQualifier.HasValue)
            {
                element.Add(new XAttribute(AccessAttribute, table.AccessQualifier.Value));
            }

            foreach (KeyValuePair<int, DateTime> area in table.LastModifiedByArea)
            {
                // Each area's last change is restored on reading through UpdateLastModified, one
                // call per Area element.
                element.Add(new XElement(AreaElement, new XAttribute(AreaAttribute, area.Key), new XAttribute(LastModifiedAttribute, area.Value)));
            }

            // Tags are flattened across the per-area dictionaries; a null Tags dictionary counts
            // as empty, and each tag keeps its area as an int attribute.
            foreach (VelvoTroTag tag in (table.Tags ?? new Dictionary<int, IDictionary<string, VelvoTroTag>>()).Values.SelectMany(areaTags => areaTags.Values))
            {
                var tagElement = new XElement(TagElement,
                    new XAttribute(NameAttribute, tag.Name ?? string.Empty),
                    new XAttribute(AreaAttribute, (int)tag.Area),
                    new XAttribute(LidAttribute, tag.Lid));
                if (tag.UserDefinedTypeName != null)
                {
                    tagElement.Add(new XAttribute(UserTypeAttribute, tag.UserDefinedTypeName));
                }
                element.Add(tagElement);
            }

            if (table.Fingerprints != null)
            {
                var fingerprints = new XElement(PlcEntityFingerprintProvider.FingerprintXmlFormatNames.FingerprintContainerId);
                new PlcFingerprintsProvider { FingerprintInfos = table.Fingerprints.FingerprintInfos }.WriteDestinationData(null, fingerprints);
                element.Add(fingerprints);
            }
            return element;
        }

        private static VelvoTroTagTable ReadTagTable(XElement element, VelvoTroTagTablesContainer container)
        {
            // The access text is read first so that Enum.Parse runs only when the attribute is
            // present.
            string access = (string)element.Attribute(AccessAttribute);
            var table = new PlcTagTable
            {
                TagTablesContainer = container,
                Name = (string)element.Attribute(NameAttribute) ?? string.Empty,
                IsDefault = (bool?)element.Attribute(DefaultAttribute) ?? false,
                AccessQualifier = access != null ? (UnitElementAccess?)Enum.Parse(typeof(UnitElementAccess), access) : null,
                LastLoadRelevantModified = (DateTime?)element.Attribute(LoadRelevantModifiedAttribute) ?? default(DateTime)
            };

            foreach (XElement area in element.Elements(AreaElement))
            {
                // Area and LastModified are required here, because the explicit non-nullable
                // conversions throw on a missing attribute.
                table.UpdateLastModified((int)area.Attribute(AreaAttribute), (DateTime)area.Attribute(LastModifiedAttribute));
            }

            // Rebuilds the per-area grouping: a tag with Area 3 and Name "Motor" lands in
            // tags[3]["Motor"]. A second "Motor" in area 3 throws, while the same name in another
            // area is allowed.
            var tags = new Dictionary<int, IDictionary<string, VelvoTroTag>>();
            foreach (XElement tagElement in element.Elements(TagElement))
            {
                // Area and Lid use non-nullable casts, so a Tag element lacking either throws; a
                // missing Name reads as empty.
                var tag = new PlcTag
                {
                    TagTable = table,
                    Name = (string)tagElement.Attribute(NameAttribute) ?? string.Empty,
                    Area = (WelratorAddressRange)(int)tagElement.Attribute(AreaAttribute),
                    Lid = (uint)tagElement.Attribute(LidAttribute),
                    UserDefinedTypeName = (string)tagElement.Attribute(UserTypeAttribute)
                };
                if (!tags.TryGetValue((int)tag.Area, out IDictionary<string, VelvoTroTag> areaTags))
                {
                    areaTags = new Dictionary<string, VelvoTroTag>();
                    tags.Add((int)tag.Area, areaTags);
                }
                areaTags.Add(tag.Name, tag);
            }
            table.Tags = tags;

            XElement fingerprints = element.Element(PlcEntityFingerprintProvider.FingerprintXmlFormatNames.FingerprintContainerId);
            // Without a fingerprint element, this method leaves the table's Fingerprints unset.
            if (fingerprints != null)
            {
                var provider = new PlcFingerprintsProvider();
                provider.ReadDestinationData(null, fingerprints);
                table.Fingerprints = new FingerprintInfoContainer { FingerprintInfos = provider.FingerprintInfos };
            }
            return table;
        }
    }
}
