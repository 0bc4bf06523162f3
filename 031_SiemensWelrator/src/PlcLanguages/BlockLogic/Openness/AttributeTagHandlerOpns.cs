/*
 * Represents one typed attribute element, such as BooleanAttribute or StringAttribute, as a set of
 * name and flags plus a value of type T, and moves it between XML and code. Import maps the
 * element name to an AttributeTypeOpns and reads the Name, Informative and SystemDefined
 * attributes through AttributeTagHandlerAttributesOpns. It then converts the text content to T.
 * Export reverses that mapping and formats dates and booleans. Fill and the constructors build
 * instances from code, Create hands the value back out, and the IOpnsClass members let generic
 * code import, export, compare, clear and clone without knowing T.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Handles the IOpnsClass file. Used for importing/exporting attributes with 3 components  
    /// </summary>
    public class AttributeTagHandlerOpns<T> : IOpnsClass
    {
        #region Properties
        public AttributeTagHandlerAttributesOpns Attributes
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses the element name on export and is set from it on import, but is not checked
        /// against T; a BooleanAttribute holding "true" imported with T=int therefore fails only at
        /// value conversion, as a wrong-type error.
        /// </summary>
        public AttributeTypeOpns AttributeType
        {
            get;
            set;
        }

        public T Value
        {
            get;
            set;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves an object from the XML in given parameters
        /// </summary>
        /// <param name="xmlReader">An instance of the XML reader where the data is in; valid instance is expected, not nullable</param>
        /// <param name="parentUId">The attribute contains the UID of the parent element, valid string is expeccted not nullable</param>
        /// <returns>
        /// new instance of AttributeTagHandlerOpns or null described the XML node doesn't contain parsable data.
        /// E.g. information attribute data
        /// </returns>
        [OpnsImportContract("FeedbackOpenness", 1, 1)]
        public static AttributeTagHandlerOpns<T> Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            AttributeTagHandlerOpns<T> attributeTagHandlerOpns = new AttributeTagHandlerOpns<T>();
            string nodeName = xmlReader.Name;
            // Captured before reading on, because whether the element is empty decides below
            // whether there is a text node to read and whether a final Skip is needed.
            bool isEmptyElement = xmlReader.IsEmptyElement;
            // The element name alone decides AttributeType; for example an IntegerAttribute
            // element gives Integer, and any other name raises NotSupportedNode.
            switch (nodeName)
            {
                case "BooleanAttribute":
                    attributeTagHandlerOpns.AttributeType = AttributeTypeOpns.Boolean;
                    break;
                case "DateAttribute":
                    attributeTagHandlerOpns.AttributeType = AttributeTypeOpns.Date;
                    break;
                case "IntegerAttribute":
                    attributeTagHandlerOpns.AttributeType = AttributeTypeOpns.Integer;
                    break;
                case "RealAttribute":
                    attributeTagHandlerOpns.AttributeType = AttributeTypeOpns.Real;
                    break;
                case "StringAttribute":
                    attributeTagHandlerOpns.AttributeType = AttributeTypeOpns.String;
                    break;
                default:
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", xmlReader.Name, parentUId);
            }

            attributeTagHandlerOpns.Attributes = AttributeTagHandlerAttributesOpns.Import(xmlReader, parentUId);

            // From here on, error messages name this element's own UId instead of the parent's.
            if (attributeTagHandlerOpns.Attributes.IsUIdDefined)
            {
                parentUId = attributeTagHandlerOpns.Attributes.UId.ToString();
            }

            // Only an explicit Informative="true" skips the entry. Read then Skip consume the
            // content of a non-empty element and leave the reader past it.
            if (attributeTagHandlerOpns.Attributes.IsInformativeDefined && attributeTagHandlerOpns.Attributes.IsInformative)
            {
                if (!isEmptyElement)
                {
                    xmlReader.Read();
                    xmlReader.Skip();
                }
                return null;
            }

            OpnsStaticHelper.CheckForName(attributeTagHandlerOpns.Attributes.Name, "Name", nodeName, parentUId);

            if (!isEmptyElement)
            {
                xmlReader.Read();
            }

            // An empty element converts from String.Empty, which works for T=string and gives an
            // empty value, but fails for numeric, boolean or enum T and becomes a wrong-type
            // error.
            string stringValue = isEmptyElement ? String.Empty : xmlReader.Value;
            Type valueType = typeof(T);

            try
            {
                // Enums are parsed with Enum.Parse, by member name or number, because
                // Convert.ChangeType cannot turn a string into an enum type.
                if (valueType.IsEnum)
                {
                    attributeTagHandlerOpns.Value = (T)Enum.Parse(valueType, stringValue);
                }
                else
                {
                    // For example "42" with T=int gives 42, while "4x2" throws FormatException,
                    // which the catch below turns into a wrong-type error.
                    attributeTagHandlerOpns.Value = (T)Convert.ChangeType(stringValue, valueType);

                    if (attributeTagHandlerOpns.AttributeType == AttributeTypeOpns.String)
                    {
                        // Only String attributes get the multi-line check, and only after the
                        // conversion succeeded.
                        OpnsStaticHelper.CheckForMultiLineText(stringValue, String.Empty, nodeName, parentUId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Conversion failures are reported as a wrong-type error naming the attribute, T
                // and the raw text; the throw below rethrows the original exception for every
                // other exception type, and also if the helper returns instead of throwing.
                if (ex is InvalidCastException || ex is FormatException || ex is ArgumentException)
                {
                    OpnsStaticHelper2.ThrowWrongTypeException(attributeTagHandlerOpns.Attributes.Name, valueType.ToString(), stringValue, parentUId);
                }

                throw;
            }

            if (!isEmptyElement)
            {
                // Steps off the text node read above, so the reader is no longer left on the value
                // when control returns.
                xmlReader.Skip();
            }
            return attributeTagHandlerOpns;
        }

        /// <summary>
        /// Exports the object into XML for given writer
        /// </summary>
        /// <param name="xmlWriter">An instance of the XML writer the data is written to; valid instance is expected, not nullable</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, AttributeTagHandlerOpns<T> attributeTagHandler)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (attributeTagHandler == null)
            {
                throw new ArgumentNullException("attributeTagHandler");
            }

            string nodeName = null;

            // AttributeTypeOpns.None, the value Clear sets, has no element name and is rejected
            // with NotSupportedException before anything is written.
            switch (attributeTagHandler.AttributeType)
            {
                case AttributeTypeOpns.Boolean:
                    nodeName = "BooleanAttribute";
                    break;
                case AttributeTypeOpns.Date:
                    nodeName = "DateAttribute";
                    break;
                case AttributeTypeOpns.Integer:
                    nodeName = "IntegerAttribute";
                    break;
                case AttributeTypeOpns.Real:
                    nodeName = "RealAttribute";
                    break;
                case AttributeTypeOpns.String:
                    nodeName = "StringAttribute";
                    break;

                default:
                    throw new NotSupportedException(String.Format("The type '{0}' isn't supported", attributeTagHandler.AttributeType.ToString()));
            }

            // Whether the element is written at all depends on GeneralOpns.CanExport for the
            // informative flag and the export flags; when it declines, this call writes nothing.
            if (GeneralOpns.CanExport(attributeTagHandler.Attributes.IsInformative, flags))
            {
                xmlWriter.WriteStartElement(nodeName);
                AttributeTagHandlerAttributesOpns.Export(xmlWriter, attributeTagHandler.Attributes);

                // For value types such as int or bool, Value can never be null here, so this check
                // only takes effect for reference types like string.
                if (attributeTagHandler.Value == null)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingValue", nodeName, String.Empty);
                }

                string value = attributeTagHandler.Value.ToString();

                // Dates are written in the sortable form yyyy-MM-ddTHH:mm:ss in UTC: an
                // Unspecified kind is taken as UTC and left as is, a Local time is shifted by the
                // local offset, and fractions of a second are dropped.
                if (typeof(T) == typeof(DateTime))
                {
                    DateTime date = (DateTime)Convert.ChangeType(attributeTagHandler.Value, typeof(DateTime));
                    if (date.Kind == DateTimeKind.Unspecified)
                    {
                        date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
                    }
                    value = date.ToUniversalTime().ToString("s");
                }
                else if (typeof(T) == typeof(bool))
                {
                    // bool.ToString gives True or False; the lower-case form is what Export
                    // writes, and Convert.ChangeType accepts it again on import.
                    value = value.ToLowerInvariant();
                }

                xmlWriter.WriteValue(value);
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Creates a value of AttributeTagHandlerOpns
        /// </summary>
        /// <param name="attributeTagHandler">An instance of AttributeTagHandlerOpns holding the value; valid instance is expected, not nullable</param>
        /// <returns>
        /// value of T of AttributeTagHandlerOpns  
        /// </returns>
        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        public static T Create(AttributeTagHandlerOpns<T> attributeTagHandler)
        {
            if (attributeTagHandler == null)
            {
                throw new ArgumentNullException("attributeTagHandler");
            }

            // Returns the stored value as is; for an instance fresh from Clear this is default(T).
            return attributeTagHandler.Value;
        }

        /// <summary>
        /// Fills the AttributeTagHandlerOpns object for given parameters
        /// </summary>
        /// <returns>
        /// new instance of AttributeTagHandlerOpns
        /// </returns>
        public static AttributeTagHandlerOpns<T> Fill(AttributeTypeOpns attributeType, string name, T value, bool? informative = null, bool? systemDefined = null)
        {
            // Unlike the informative constructors, Fill marks Informative and SystemDefined as
            // defined only when a value is passed for them, so null leaves that flag undefined.
            AttributeTagHandlerOpns<T> attributeTagHandlerOpns = new AttributeTagHandlerOpns<T>();
            attributeTagHandlerOpns.Attributes = AttributeTagHandlerAttributesOpns.Fill(name, informative, systemDefined);
            attributeTagHandlerOpns.AttributeType = attributeType;
            attributeTagHandlerOpns.Value = value;

            return attributeTagHandlerOpns;
        }

        public void CheckNameAndThrowException(string correctName, string parentUId)
        {
            // Exact, case-sensitive comparison; for example a Name of "value" checked against
            // correctName "Value" throws NotSupportedAttribute.
            if (this.Attributes.Name != correctName)
            {
                throw new UserException("FeedbackOpenness", "Openness_Feedback_NotSupportedAttribute", correctName, this.Attributes.Name, parentUId);
            }
        }
        #endregion

        #region IOpenness implementation
        /// <summary>
        /// AttributeType must match, while Attributes and Value are compared only when they are
        /// non-null on this instance; with isImport true, AttributeTagHandlerAttributesOpns.Equals
        /// counts any pair as equal when either side is informative.
        /// </summary>
        public bool Equals(object other, bool isImport)
        {
            AttributeTagHandlerOpns<T> otherAttributeType = other as AttributeTagHandlerOpns<T>;

            if (otherAttributeType == null)
            {
                return false;
            }

            bool equal = this.AttributeType.Equals(otherAttributeType.AttributeType);

            if (this.Attributes != null)
            {
                equal = equal & this.Attributes.Equals(otherAttributeType.Attributes, isImport);
            }

            if (this.Value != null)
            {
                equal = equal & this.Value.Equals(otherAttributeType.Value);
            }

            return equal;
        }

        public override bool Equals(object other)
        {
            return this.Equals(other, false);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public ProgrammingLanguage Language { get; set; }

        /// <summary>
        /// Setting through IOpnsClass casts the value, so a non-null object of another
        /// IOpnsAttribute type throws InvalidCastException.
        /// </summary>
        IOpnsAttribute IOpnsClass.Attributes { get { return Attributes; } set { Attributes = (AttributeTagHandlerAttributesOpns)value; } }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        [OpnsImportContract("FeedbackOpenness", 1, 1)]
        public void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            AttributeTagHandlerOpns<T> imported = Import(xmlReader, parentUId);
            // Import returns null for an informative entry; this instance then keeps all of its
            // current values.
            if (imported != null)
            {
                Attributes = imported.Attributes;
                AttributeType = imported.AttributeType;
                Value = imported.Value;
            }
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        public void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            Export(xmlWriter, flags, this);
        }

        public void Clear()
        {
            // Resets to the state every constructor starts from: Sfc language, an unnamed
            // attribute set with no flags, AttributeType None and default(T).
            Language = ProgrammingLanguage.Sfc;
            Attributes = new AttributeTagHandlerAttributesOpns();
            AttributeType = AttributeTypeOpns.None;
            Value = default(T);
        }

        public Object Clone()
        {
            return new AttributeTagHandlerOpns<T>(this);
        }
        #endregion

        #region Constructors
        public AttributeTagHandlerOpns()
        {
            Clear();
        }

        public AttributeTagHandlerOpns(T value, bool attributeInformative, AttributeTypeOpns attributeType)
            : this()
        {
            Value = value;
            // Name is the CLR type name of T, for example "Int32" for int or "String" for string,
            // and the informative flag is always marked as defined.
            Attributes = new AttributeTagHandlerAttributesOpns() { IsInformativeDefined = true, IsInformative = attributeInformative, Name = typeof(T).Name };
            AttributeType = attributeType;
        }

        public AttributeTagHandlerOpns(string name, T value, AttributeTypeOpns attributeType)
            : this()
        {
            Value = value;
            // Only Name is set, so both flags stay undefined and IsInformative stays false.
            Attributes = new AttributeTagHandlerAttributesOpns() { Name = name };
            AttributeType = attributeType;
        }

        public AttributeTagHandlerOpns(string name, T value, bool attributeInformative, AttributeTypeOpns attributeType)
            : this()
        {
            Value = value;
            Attributes = new AttributeTagHandlerAttributesOpns() { IsInformativeDefined = true, IsInformative = attributeInformative, Name = name };
            AttributeType = attributeType;
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        public AttributeTagHandlerOpns(AttributeTagHandlerOpns<T> numBLsIntegerAttribute)
            : this()
        {
            if (numBLsIntegerAttribute == null)
            {
                throw new ArgumentNullException("numBLsIntegerAttribute");
            }

            // For reference types only the reference is copied; Language is not copied and stays
            // Sfc from Clear.
            Value = numBLsIntegerAttribute.Value;
            AttributeType = numBLsIntegerAttribute.AttributeType;

            if (numBLsIntegerAttribute != null)
            {
                // The attributes copy constructor carries Name and the Informative and
                // SystemDefined flags, but not UId or IsUIdDefined, and it throws when the
                // source's Attributes is null.
                Attributes = new AttributeTagHandlerAttributesOpns(numBLsIntegerAttribute.Attributes);
            }
        }
        #endregion
    }
}
