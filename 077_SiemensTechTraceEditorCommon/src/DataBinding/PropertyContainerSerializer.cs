#region

using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Features;

#endregion

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    /// <summary>
    ///   Save a property container to XML and load it again.
    /// </summary>
    /// <seealso
    ///   cref="System.Xml.Serialization.IXmlSerializable" />
    /// <seealso cref="MetaDataHelper" />
    internal class PropertyContainerSerializer : IXmlSerializable
    {
        #region XML

        /// <summary>
        /// Name of the container element; ReadXml and ReadContainer verify the reader is positioned
        /// on an element with this name, so written and read XML must agree on it.
        /// </summary>
        public const string XmlElement = "PropertyContainer";

        #endregion

        private readonly IPropertyContainer m_PropertyContainer;
        private readonly IEventBlocker      m_EventBlocker;
        private readonly ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// Written as the "version" attribute on save and overwritten from that attribute on load,
        /// defaulting to "1.0" when absent; derived classes can use it to branch on older layouts.
        /// </summary>
        protected string XmlVersion { get; set; }

        /// <summary>
        /// Kept so the type cannot be built without a container; the public constructor rejects a
        /// null one.
        /// </summary>
        private PropertyContainerSerializer()
        {
        }

        public PropertyContainerSerializer(IPropertyContainer propertyContainer, ICommandProcessor commandProcessor = null, IEventBlocker eventBlocker = null)
        {
            ExceptionHelper.ThrowIfNull(propertyContainer, nameof(propertyContainer));

            m_PropertyContainer = propertyContainer;
            m_EventBlocker   = eventBlocker;
            m_CommandProcessor = commandProcessor;
            XmlVersion       = "1.0";
        }

        /// <summary>
        /// True only when every property has an adapter and its type passes CanRecreateProperty;
        /// one null adapter or unsupported type makes the whole container fail.
        /// </summary>
        public bool CanRecreateProperties() {
            foreach (string name in m_PropertyContainer.Properties) {
                var adapter = m_PropertyContainer[name];
                if (adapter == null) {
                    return false;
                }

                if (!CanRecreateProperty(adapter)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors the type rules of ReadPropertyValue: char is refused there with an exception, so
        /// it is reported as not recreatable here first.
        /// </summary>
        protected virtual bool CanRecreateProperty(IPropertyAdapter propertyAdapter)
        {
            Type pt = propertyAdapter.PropertyType;

            if (pt == typeof(char)) {
                return false;
            }

            // Primitive types
            if (pt.IsPrimitive) {
                return true;
            }

            // String
            if (pt == typeof(string)) {
                return true;
            }

            // Decimal
            if (pt == typeof(decimal)) {
                return true;
            }

            // Enum
            if (pt.IsEnum) {
                return true;
            }

            // C struct
            if (pt.IsValueType) {
                return true;
            }
            if (pt == typeof(ValueType)) {
                return true;
            }

            // If the property is of abstract type (or an interface), the concrete type to instantiate
            // is taken from the property value if it exists.
            if(pt.IsAbstract || pt.IsInterface || pt.ContainsGenericParameters)
            {
                if (propertyAdapter.PropertyValue == null)
                {
                    return false;
                }

                // The value's runtime type must offer a constructor, because CreateInstance would
                // build that type on load.
                pt = propertyAdapter.PropertyValue.GetType();
            }

            // Same constructor lookup as CreateInstance, preferring the command processor overload
            // over the parameterless one.
            ConstructorInfo ci = pt.GetConstructor(new [] { typeof(ICommandProcessor) }) ?? pt.GetConstructor(Type.EmptyTypes);

            if (ci == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///   Write the PropertyContainer to XML.
        /// </summary>
        /// <param name="writer"> The <see cref="XmlWriter" /> to write to. </param>
        protected virtual void WriteXml(XmlWriter writer)
        {
            // Layout written: PropertyContainer(version, type) containing one Property(name, type,
            // valueType?, ResourceType?, ResourceId?) per property, each holding one PropertyValue
            // element.
            writer.WriteStartElement(XmlElement);
            WriteContainerOpen(writer, m_PropertyContainer);
            foreach (string name in m_PropertyContainer.Properties) {
                var adapter = m_PropertyContainer[name];
                // Only when WritePropertyOpen returns true are the value and end tag written; a
                // derived class returning false must not have opened an element.
                if (WritePropertyOpen(writer, adapter)) {
                    WritePropertyValue(writer, adapter);
                    WritePropertyClose(writer, adapter);
                }
            }
            WriteContainerClose(writer, m_PropertyContainer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The parameter hides the field of the same name; the container passed in is the one
        /// written.
        /// </summary>
        protected virtual void WriteContainerOpen(XmlWriter writer, IPropertyContainer m_PropertyContainer) {
            writer.WriteAttributeString("version", XmlVersion);
            writer.WriteAttributeString("type", m_PropertyContainer.GetType().AssemblyQualifiedName);
        }

        /// <summary>
        ///   Write the start of a property element.
        /// </summary>
        /// <param name="writer"> The <see cref="XmlWriter" /> to write to. </param>
        /// <param name="propertyAdapter"> Property to save. </param>
        /// <returns> true when property is saved </returns>
        protected virtual bool WritePropertyOpen(XmlWriter writer, IPropertyAdapter propertyAdapter)
        {
            writer.WriteStartElement("Property");

            // save name
            writer.WriteAttributeString("name", propertyAdapter.PropertyName);

            Type pt = propertyAdapter.PropertyType;

            // save type
            writer.WriteAttributeString("type", pt.AssemblyQualifiedName);

            object value = propertyAdapter.PropertyValue;

            // save value type (is needed for abstract or interface types)
            if (value != null)
            {
                // Omitted for null values; on load the declared type is then used instead.
                writer.WriteAttributeString("valueType", value.GetType().AssemblyQualifiedName);
            }

            // save localized name resource
            IPropertyLocalization dpl = BusinessLogicHelper.GetService<IPropertyLocalization>((IServiceProvider)propertyAdapter);
            if (dpl != null)
            {
                MultiLanguageString mlsName = dpl.GetAttributeName(null);
                // ForceValidation runs before IsValid is read; both attributes are written only
                // together so the reader can rebuild a resource-based display name.
                if ((mlsName != null) && mlsName.ForceValidation() && mlsName.IsValid && !string.IsNullOrEmpty(mlsName.ResourceId) && mlsName.ResourceType != null)
                {
                        writer.WriteAttributeString("ResourceType", mlsName.ResourceType.AssemblyQualifiedName);
                        writer.WriteAttributeString("ResourceId", mlsName.ResourceId);
                }
            }

            return true;
        }

        /// <summary>
        ///   Write property to XML.
        /// </summary>
        /// <param name="writer"> <see cref="XmlWriter" />. </param>
        /// <param name="propertyAdapter"> Property whose value is saved. </param>
        protected virtual void WritePropertyValue(XmlWriter writer, IPropertyAdapter propertyAdapter)
        {
            writer.WriteStartElement("PropertyValue");

            var value = propertyAdapter.PropertyValue;
            // The runtime type wins over the declared type, so a derived value of an abstract
            // property is written in its own format; a null value falls back to the declared type.
            var pt = value != null ? value.GetType() : propertyAdapter.PropertyType;

            var ct = propertyAdapter.TypeConverter;

            if (pt == typeof(char))
            {
                throw new NotSupportedException("data type char is not supported!");
            }

            // Primitive types
            if (pt.IsPrimitive) {
                // A null value with a primitive declared type cannot reach here meaningfully,
                // since primitives are never null through the adapter.
                writer.WriteValue(value);
                writer.WriteEndElement();
                return;
            }

            if (pt.IsEnum) {
                // Enums are stored by member name, not number, so reordering members keeps saved
                // files readable; a value with no named member yields null and an empty element.
                writer.WriteString(Enum.GetName(pt, value));
                writer.WriteEndElement();
                return;
            }

            if (pt == typeof(decimal)) {
                writer.WriteValue((decimal)value);
                writer.WriteEndElement();
                return;
            }

            if (pt == typeof(string)) {
                writer.WriteString((string)value);
                writer.WriteEndElement();
                return;
            }

            // A property declared as ValueType is written as an empty element and read back as
            // null.
            if (pt == typeof(ValueType)) {
                writer.WriteEndElement();
                return;
            }

            if (typeof (IXmlSerializable).IsAssignableFrom(pt))
            {
                (value as IXmlSerializable)?.WriteXml(writer);
            }
            else if (typeof(IPropertyContainer).IsAssignableFrom(pt))
            {
                if (value != null)
                {
                    // Nested containers get a fresh serializer sharing this command processor and
                    // event blocker, so the nested element is a full PropertyContainer element.
                    IXmlSerializable containerSerializer = new PropertyContainerSerializer((IPropertyContainer)value, m_CommandProcessor, m_EventBlocker);
                    containerSerializer.WriteXml(writer);
                }
            }
            else
            {
                // Other types are kept only through an invariant string converter; without one the
                // element is left empty and the value is lost.
                if (ct != null && ct.CanConvertTo(typeof(string)))
                {
                    var textData = ct.ConvertToInvariantString(value);
                    writer.WriteValue(textData);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        ///   Write the end of a property element.
        /// </summary>
        /// <param name="writer"> The <see cref="XmlWriter" /> to write to. </param>
        /// <param name="propertyAdapter"> Property to save. </param>
        protected virtual void WritePropertyClose(XmlWriter writer, IPropertyAdapter propertyAdapter)
        {
            writer.WriteEndElement();
        }

        protected virtual void WriteContainerClose(XmlWriter writer, IPropertyContainer m_PropertyContainer)
        {            
        }


        /// <summary>
        ///   Load properties from XML.
        /// </summary>
        /// <param name="reader">
        ///   The reader from which the object is deserialized, positioned on the container element.
        /// </param>
        protected virtual void ReadXml(XmlReader reader)
        {
            // Events of the container are suppressed before any property is set, so the loading
            // does not raise change notifications through the blocker; nothing here lifts the
            // suppression.
            MetaDataHelper.VerifyPosition(reader, XmlElement);
            var peContainer = m_PropertyContainer as IEventBlockable;

            if ((m_EventBlocker != null) && (peContainer != null))
            {
                peContainer.SuppressEvents(m_EventBlocker);
            }

            // header of property container
            ReadContainer(reader);
            // Moves past the container start element so the loop sees the child Property elements.
            reader.Read();

            while (MetaDataHelper.ReadToElement(reader))
            {
                if(reader.LocalName == "Property")
                {
                    // Unknown child elements are skipped rather than failing, so files with extra
                    // content still load.
                    MetaDataHelper.ReadSubtree(reader, ReadProperty);
                }
                else
                {
                    MetaDataHelper.SkipUnknownElement(reader);
                }
            }
        }

        protected virtual void ReadContainer(XmlReader reader)
        {
            MetaDataHelper.VerifyPosition(reader, XmlElement);
            // define the version of the container (is used by the parent object)
            XmlVersion = MetaDataHelper.GetAttributeValue<string>(reader, "version", "1.0");
        }

        /// <summary>
        ///   Load a single property.
        /// </summary>
        /// <param name="reader"> The reader positioned on the property element. </param>
        protected virtual void ReadProperty(XmlReader reader)
        {
            MetaDataHelper.VerifyPosition(reader, "Property");
            // Retrieve parameter name.
            string name = MetaDataHelper.GetAttributeValue<string>(reader, "name", string.Empty);

            // Retrieve parameter type.
            Type propertyType = Type.GetType(MetaDataHelper.GetAttributeValue<string>(reader, "type", string.Empty), false);

            // If the property value type attribute is present, the property type information is the
            // actual type of the property value that was persisted (could be different to the type of
            // the property)
            string valueTypeName = MetaDataHelper.GetAttributeValue<string>(reader, "valueType", string.Empty);
            Type valueType = Type.GetType(valueTypeName, false);

            // look for property
            IPropertyAdapter adapter = m_PropertyContainer[name];

            // A property missing from the container is created only when the container is
            // extensible and the saved type resolves.
            if ((adapter == null) && (propertyType != null))
            {
                // Try to retrieve and add "new" property
                IPropertyAdapterHostExtensible extensibleContainer = m_PropertyContainer as IPropertyAdapterHostExtensible;
                if (extensibleContainer != null)
                {
                    // create HostedPropertyDescriptor
                    string resT = MetaDataHelper.GetAttributeValue<string>(reader, "ResourceType", string.Empty);
                    string resName = MetaDataHelper.GetAttributeValue<string>(reader, "ResourceId", string.Empty);

                    Type resType = Type.GetType(resT, false);

                    // Without a resource the HostedPropertyDescriptor will just use the name
                    MultiLanguageString displayName = ((resType != null) && (!string.IsNullOrEmpty(resName))) ?
                        new MultiLanguageString(resName, resType) :
                        new MultiLanguageString(name);

                    var pd = new HostedPropertyDescriptor(name, displayName, propertyType);

                    extensibleContainer.EnsureProperty(pd);

                    // Looked up again because EnsureProperty adds the property; it may still be
                    // null if the container refused it.
                    adapter = m_PropertyContainer[name];
                }
            }

            // Steps past the Property start tag so only its PropertyValue children are processed.
            reader.Read();
            if (adapter != null)
            {
                while (MetaDataHelper.ReadToElement(reader))
                {
                    if(reader.LocalName == "PropertyValue")
                    {
                        MetaDataHelper.ReadSubtree(reader, xmlReader => ReadPropertyValue(xmlReader, adapter, valueType));
                    }
                    else
                    {
                        MetaDataHelper.SkipUnknownElement(reader);
                    }
                }
            }
            else
            {
                MetaDataHelper.SkipUnknownElement(reader);
            }
        }

        protected virtual void ReadPropertyValue(XmlReader reader, IPropertyAdapter propertyAdapter, Type valueType)
        {
            MetaDataHelper.VerifyPosition(reader, "PropertyValue");
            // Read-only properties keep their current value; the saved value is skipped.
            if (propertyAdapter == null || propertyAdapter.ReadOnly) {
                reader.Skip(); // skip propertyValue
                return;
            }

            // The persisted value type is only used when it is compatible with the property type
            if (valueType != null && propertyAdapter.PropertyType != null && !propertyAdapter.PropertyType.IsAssignableFrom(valueType))
            {
                // A saved value type that is not assignable to the property type is ignored, so a
                // stale or changed type cannot be assigned.
                valueType = null;
            }

            Type pt = valueType ?? propertyAdapter.PropertyType;
            var ct = propertyAdapter.TypeConverter;

            if (pt == typeof(char))
            {
                throw new NotSupportedException("Char is not supported!");
            }
            // Primitive types
            if(pt.IsPrimitive)
            {
                var textValue = reader.ReadElementContentAsString();
                if (string.IsNullOrWhiteSpace(textValue))
                {
                    // Empty text becomes false or 0, so an empty element resets the property
                    // instead of throwing on conversion.
                    textValue = (pt == typeof (bool)) ? bool.FalseString : "0";
                }

                if (pt == typeof(double))
                {
                    // XmlConvert parses the round-trip format that XmlWriter.WriteValue produces
                    // for double and float, including INF and NaN.
                    propertyAdapter.SetValueWithoutCommand(XmlConvert.ToDouble(textValue));
                }
                else if (pt == typeof(float))
                {
                    propertyAdapter.SetValueWithoutCommand(XmlConvert.ToSingle(textValue));
                }
                else
                {
                    propertyAdapter.SetValueWithoutCommand(Convert.ChangeType(textValue, pt, CultureInfo.InvariantCulture));
                }
                return;
            }

            if(pt.IsEnum)
            {
                object evalue = null;

                var textValue = reader.ReadElementContentAsString();
                // Names are compared case-insensitively; an unknown name, for example one removed
                // from the enum, falls back to the enum default, value 0.
                foreach (var enumItemName in Enum.GetNames(pt))
                {
                    if (enumItemName.Equals(textValue, StringComparison.InvariantCultureIgnoreCase))
                    {
                        evalue = Enum.Parse(pt, textValue, true);
                        break;
                    }
                }
                if (evalue == null)
                {
                    // If value was outdated set it to the default one
                    evalue = Activator.CreateInstance(pt);
                }
                propertyAdapter.SetValueWithoutCommand(evalue);
                return;
            }

            if (pt == typeof(decimal))
            {
                // An unparsable decimal leaves the current value unchanged.
                if (decimal.TryParse(reader.ReadElementContentAsString(), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal mvalue))
                {
                    propertyAdapter.SetValueWithoutCommand(mvalue);
                }
                return;
            }

            if (pt == typeof(string))
            {
                propertyAdapter.SetValueWithoutCommand(reader.ReadElementContentAsString());
                return;
            }

            if (pt == typeof(ValueType))
            {
                propertyAdapter.SetValueWithoutCommand(null);
                reader.Skip();
                return;
            }

            object value;

            if (typeof (IXmlSerializable).IsAssignableFrom(pt))
            {
                value = propertyAdapter.PropertyValue;

                // An empty element means the value was null when saved, so an existing value is
                // cleared.
                if (reader.IsEmptyElement)
                {
                    if (value != null)
                    {
                        value = null;
                        propertyAdapter.SetValueWithoutCommand(value);
                    }
                }
                else
                {
                    // An existing instance is reused and filled in place; only a null value gets a
                    // new instance.
                    if (value == null)
                    {
                        value = CreateXmlSerializable(pt, valueType);
                        propertyAdapter.SetValueWithoutCommand(value);
                    }
                }

                if (value != null)
                {
                    var eventBlockable = (m_EventBlocker != null) ? (value as IEventBlockable) : null;
                    if (eventBlockable != null)
                    {
                        eventBlockable.SuppressEvents(m_EventBlocker);
                    }

                    // Steps into the PropertyValue element so the nested object's ReadXml starts
                    // on its own element.
                    reader.Read();
                    MetaDataHelper.ReadSubtree(reader, subtreeReader => ((IXmlSerializable)value).ReadXml(subtreeReader));
                    // A boxed struct was changed as a copy, so it must be assigned back to the
                    // property.
                    if (pt.IsValueType)
                    {
                        propertyAdapter.SetValueWithoutCommand(value);
                    }
                }
                else
                {
                    reader.Skip();
                }
                return;

            }

            // Same empty, reuse and create rules as the IXmlSerializable branch, with a nested
            // serializer doing the reading.
            if (typeof(IPropertyContainer).IsAssignableFrom(pt))
            {
                value = propertyAdapter.PropertyValue;

                if (reader.IsEmptyElement)
                {
                    if (value != null)
                    {
                        value = null;
                        propertyAdapter.SetValueWithoutCommand(value);
                    }
                }
                else
                {
                    if (value == null)
                    {
                        value = CreatePropertyContainer(pt, valueType);
                        propertyAdapter.SetValueWithoutCommand(value);
                    }
                }

                if (value != null)
                {
                    reader.Read();
                    IXmlSerializable subTreeReadHandler = new PropertyContainerSerializer((IPropertyContainer)value, m_CommandProcessor, m_EventBlocker);
                    MetaDataHelper.ReadSubtree(reader, subtreeReader => subTreeReadHandler.ReadXml(subtreeReader));
                    if (pt.IsValueType)
                    {
                        propertyAdapter.SetValueWithoutCommand(value);
                    }
                }
                else
                {
                    reader.Skip();
                }                
                return;
            }

            if (ct !=null && ct.CanConvertFrom(typeof (string)))
            {
                // Any exception from the converter on bad text propagates out of the load.
                object convertedValue = ct.ConvertFromInvariantString(reader.ReadElementContentAsString());
                propertyAdapter.SetValueWithoutCommand(convertedValue);               
            }
            else
            {
                reader.Skip();
            }
        }

        /// <summary>
        /// (1) This function is designed to implement the creation of data elements in subclasses that
        ///     cannot have an implementation of IXmlSerializable with support for their data.
        /// (2) Called from ReadPropertyValue()
        /// </summary>
        protected virtual object CreateXmlSerializable(Type type, Type valueType)
        {
            return CreateInstance(type, valueType);
        }

        /// <summary>
        /// (1) This function is designed to implement the creation of data elements in subclasses that
        ///     cannot have an implementation of IPropertyContainer with support for their data.
        /// (2) Called from ReadPropertyValue()
        /// </summary>
        protected virtual object CreatePropertyContainer(Type type, Type valueType)
        {
            // Falls back to a plain PropertyContainer only when the declared type is
            // IPropertyContainer or PropertyContainer and no concrete type could be built.
            object result = CreateInstance(type, valueType);

            if(result != null)
            {
                return result;
            }

            // Special case; cannot create IPropertyContainer with a constructor
            // and there is no specific type provided in the xml. Then automatically use
            // the specific type PropertyContainer which CAN be instantiated.
            if(type == typeof(IPropertyContainer))
            {
                return new PropertyContainer(m_CommandProcessor);
            }
            else if (type == typeof(PropertyContainer))
            {
                return new PropertyContainer(m_CommandProcessor);
            }

            return null;
        }

        /// <summary>
        /// Returns null instead of throwing when the type cannot be built; exceptions from the
        /// constructor itself still propagate.
        /// </summary>
        protected object CreateInstance(Type propertyType, Type valueType)
        {
            ExceptionHelper.ThrowIfNull(propertyType, nameof(propertyType));

            //Use actual type of object, as long as it is compatible with the property type
            Type type = (valueType != null && propertyType.IsAssignableFrom(valueType)) ? valueType : propertyType;

            //Abstract types cannot be instantiated
            if(type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                return null;                
            }

            ConstructorInfo constructor = type.GetConstructor(new[] { typeof(ICommandProcessor) }) ?? type.GetConstructor(Type.EmptyTypes);

            //No default constructor and no constructor with a single command processor parameter
            if (constructor == null && !type.IsValueType)
            {
                return null;
            }


            ParameterInfo[] args = (constructor != null) ? constructor.GetParameters() : new ParameterInfo[0];
            try
            {
                if (args.Length == 0)
                {
                    return Activator.CreateInstance(type);
                }
                else if (args.Length == 1 && args[0].ParameterType == typeof(ICommandProcessor))
                {
                    return Activator.CreateInstance(type, m_CommandProcessor);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return null;
        }

        #region Implement the IXmlSerializable Interface

        /// <summary>
        ///   Every class that supports <see
        ///   cref="System.Xml.Serialization.IXmlSerializable" /> must have a schema.
        ///   It returns null as no schema is needed for this serialization.
        /// </summary>
        /// <returns> null as schema is not needed. </returns>
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        ///   Converts a property container from its XML representation to its object
        ///   representation.
        /// </summary>
        /// <param name="reader">The XmlReader from which the object is deserialized.</param>
        void IXmlSerializable.ReadXml(XmlReader reader)
        { 
            ExceptionHelper.ThrowIfNull(reader, nameof(reader));

            // Allows the reader to start before the element, such as on whitespace or the
            // declaration.
            if (reader.NodeType != XmlNodeType.Element)
            {
                MetaDataHelper.ReadToElement(reader);
            }

            ReadXml(reader);
        }

        /// <summary>
        ///   Converts a property container to its XML representation.
        /// </summary>
        /// <param name="writer">The XmlWriter stream into which the object is serialized.</param>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            ExceptionHelper.ThrowIfNull(writer, nameof(writer));
            
            WriteXml(writer);
        }

        #endregion
    }
}
