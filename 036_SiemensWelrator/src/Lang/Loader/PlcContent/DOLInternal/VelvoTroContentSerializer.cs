/*
 * Turns PLC content into UTF-8 XML bytes and back. Serialize writes one Entity element per entity,
 * with an optional Rid and an Id attribute, one Property child per value that has a text form, and
 * one child per XML provider that chose to write, named by ProviderElementName. Deserialize parses
 * the bytes with DTDs and external resolution turned off. It rebuilds each entity's properties by
 * reflection from the stored type names, then runs the factories listed under the entity's
 * EntityId and lets each XML provider read the child element carrying its name. Both sides depend
 * on the same element names and the same text conversions, so a change to one side must be matched
 * on the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// Writes the content of a PLC (its entities with their ids, kinds and properties, and what their XML
    /// providers write) as UTF-8 XML, and reads it back, creating the entities' providers again with the
    /// factories of their kinds.
    /// </summary>
    public class VelvoTroContentSerializer
    {
        private const string c_ContentElement = "PlcContent";
        private const string c_EntityElement = "Entity";
        private const string c_PropertyElement = "Property";
        private const string c_ProviderElement = "Provider";
        private const string c_IdAttribute = "Id";
        private const string c_RidAttribute = "Rid";
        private const string c_NameAttribute = "Name";
        private const string c_TypeAttribute = "Type";

        /// <summary>
        /// The content as XML. Property values are written in their invariant text form; a property whose
        /// value is null or whose type has no text form is left out.
        /// </summary>
        public byte[] Serialize(VelvoTroContentInfo content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            var root = new XElement(c_ContentElement);
            foreach (VelvoTroEntityInfo entity in content.GetEntities())
            {
                var entityElement = new XElement(c_EntityElement);
                // Deserialize reads this attribute back with NumberStyles.None, which accepts
                // digits only, so the text rid.ToString() gives must be plain decimal digits.
                if (entity.Id is EntityInstanceRid rid)
                {
                    entityElement.SetAttributeValue(c_RidAttribute, rid.ToString());
                }
                // Setting an attribute to null adds no attribute, so an entity with a null
                // EntityId reads back with a null EntityId and gets no providers.
                entityElement.SetAttributeValue(c_IdAttribute, entity.EntityId);

                foreach (IPlcEntityProperty property in entity.Properties)
                {
                    string text;
                    // A skipped value leaves no element at all, so after a round trip the property
                    // is missing from the entity rather than present with a null value.
                    if (property.Value != null && TryConvertToText(property.Value, out text))
                    {
                        entityElement.Add(new XElement(c_PropertyElement,
                            new XAttribute(c_NameAttribute, property.Name),
                            new XAttribute(c_TypeAttribute, property.Value.GetType().AssemblyQualifiedName),
                            text));
                    }
                }

                // Providers of any other kind store nothing here; on reading they exist only if a
                // factory creates them again.
                foreach (VelvoTroEntityProvider<XElement> provider in entity.GetEntityProvider().OfType<VelvoTroEntityProvider<XElement>>())
                {
                    var providerElement = new XElement(ProviderElementName(provider.ProviderId));
                    // When the provider returns false, its element is dropped, so Deserialize
                    // finds no element and skips ReadDestinationData for it.
                    if (provider.WriteDestinationData(entity, providerElement))
                    {
                        entityElement.Add(providerElement);
                    }
                }

                root.Add(entityElement);
            }

            using (var stream = new MemoryStream())
            {
                // UTF8Encoding(false) writes no byte order mark.
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    new XDocument(root).Save(writer);
                }
                // This comes after the writer's using block has ended, so every byte the writer
                // produced has already been flushed into the stream.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The content read from XML. Each entity gets the providers the factories of its kind create for its
        /// element; an XML provider reads its data back from the element it wrote.
        /// </summary>
        public VelvoTroContentInfo Deserialize(byte[] data, IDictionary<string, IEnumerable<VelvoTroEntityProviderFactory>> entityProviderFactories)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (entityProviderFactories == null)
            {
                throw new ArgumentNullException(nameof(entityProviderFactories));
            }

            XDocument document;
            using (var stream = new MemoryStream(data))
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                document = XDocument.Load(reader);
            }

            var content = new VelvoTroContentInfo();
            // The root's name is not checked, and children other than Entity are ignored.
            foreach (XElement entityElement in document.Root.Elements(c_EntityElement))
            {
                var entity = new VelvoTroEntityInfo { EntityId = (string)entityElement.Attribute(c_IdAttribute) };
                string id = (string)entityElement.Attribute(c_RidAttribute);
                if (id != null)
                {
                    // For example, "42" parses, while " 42", "+42" or "-1" throw FormatException,
                    // and a value above uint.MaxValue throws OverflowException.
                    entity.Id = new EntityInstanceRid(uint.Parse(id, NumberStyles.None, CultureInfo.InvariantCulture));
                }

                foreach (XElement propertyElement in entityElement.Elements(c_PropertyElement))
                {
                    // Because throwOnError is true, an unknown type name throws instead of
                    // returning null.
                    Type type = Type.GetType((string)propertyElement.Attribute(c_TypeAttribute), true);
                    // The generic type is built from the stored type at run time, and the name is
                    // passed as the only constructor argument, which is also why Value below has
                    // to be set by reflection.
                    var property = (IPlcEntityProperty)Activator.CreateInstance(typeof(PlcEntityProperty<>).MakeGenericType(type),
                        (string)propertyElement.Attribute(c_NameAttribute));
                    property.GetType().GetProperty(nameof(PlcEntityProperty<object>.Value)).SetValue(property, ConvertFromText(propertyElement.Value, type));
                    entity.AddProperty(property);
                }

                IEnumerable<VelvoTroEntityProviderFactory> factories;
                // An entity without an EntityId, or whose kind has no factories, keeps any
                // provider elements in the XML unread.
                if (entity.EntityId != null && entityProviderFactories.TryGetValue(entity.EntityId, out factories))
                {
                    foreach (VelvoTroEntityProviderFactory factory in factories)
                    {
                        // The factory sees the whole entity element; null means it makes no
                        // provider for this entity.
                        VelvoTroEntityProvider provider = factory.Create(entity, entityElement);
                        if (provider == null)
                        {
                            continue;
                        }
                        entity.AddEntityProvider(provider);
                        if (provider is VelvoTroEntityProvider<XElement> xmlProvider)
                        {
                            // Only the first child with the provider's name is read.
                            XElement providerElement = entityElement.Elements(ProviderElementName(xmlProvider.ProviderId)).FirstOrDefault();
                            if (providerElement != null)
                            {
                                xmlProvider.ReadDestinationData(entity, providerElement);
                            }
                        }
                    }
                }

                content.AddEntity(entity);
            }
            return content;
        }

        /// <summary>
        /// A provider's data stands in an element named by its id, as the XML providers check the element's name
        /// against their ProviderId before they write or read it.
        /// </summary>
        private static string ProviderElementName(string providerId)
            => XmlConvert.EncodeLocalName(providerId ?? c_ProviderElement);

        /// <summary>
        /// Returns false, with text null, for a value that has no two-way text form; Serialize then
        /// leaves the property out.
        /// </summary>
        private static bool TryConvertToText(object value, out string text)
        {
            switch (value)
            {
                // byte[] is written as Base64 and DateTime in the round-trip "o" format, which
                // keeps the full tick precision and the Kind marker.
                case byte[] bytes:
                    text = Convert.ToBase64String(bytes);
                    return true;
                case DateTime dateTime:
                    text = dateTime.ToString("o", CultureInfo.InvariantCulture);
                    return true;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
            // Conversion back from text is required as well, so that anything written can be read
            // again by ConvertFromText.
            if (converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
            {
                text = converter.ConvertToInvariantString(value);
                return true;
            }
            text = null;
            return false;
        }

        /// <summary>
        /// Mirrors TryConvertToText: the type decides the parser, and a converter failure
        /// propagates to Deserialize's caller.
        /// </summary>
        private static object ConvertFromText(string text, Type type)
        {
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(text);
            }
            if (type == typeof(DateTime))
            {
                // RoundtripKind gives back the original Kind: a "Z" suffix yields Utc, an offset
                // yields Local, and no suffix yields Unspecified.
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }
}
