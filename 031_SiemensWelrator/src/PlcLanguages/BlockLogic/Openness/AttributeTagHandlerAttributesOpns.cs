using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Handles the IOpnsAttribute file. Used for importing/exporting attributes with 3 components  
    /// </summary>
    public class AttributeTagHandlerAttributesOpns : IOpnsAttribute, IOpnsInformativeAttribute
    {
        #region Interface members
        /// <summary>
        /// Sets and gets name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Sets and gets informative
        /// </summary>
        public bool IsInformative
        {
            get;
            set;
        }

        /// <summary>
        /// Set and get IsInformativeDefined
        /// </summary>
        public bool IsInformativeDefined
        {
            get;
            set;
        }

        /// <summary>
        /// Set and get SystemDefined
        /// </summary>
        public bool SystemDefined
        {
            get;
            set;
        }

        /// <summary>
        /// Set and get IsSystemDefinedDefined
        /// </summary>
        public bool IsSystemDefinedDefined
        {
            get;
            set;
        }

        /// <summary>
        /// Set and get IsUIdDefined
        /// </summary>
        public bool IsUIdDefined
        {
            get;
            set;
        }

        /// <summary>
        /// Set and get UId
        /// </summary>
        public int UId
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes an instance of AttributeTagHandlerAttributesOpns.
        /// </summary>
        public AttributeTagHandlerAttributesOpns() { }

        /// <summary>
        /// Initializes an instance of AttributeTagHandlerAttributesOpns with given parameter.
        /// </summary>
        /// <param name="attributes">An instance of AttributeTagHandlerAttributesOpns contains Attribute; valid instance is expected, not nullable</param>
        public AttributeTagHandlerAttributesOpns(AttributeTagHandlerAttributesOpns attributes)
        {
            // Copies the name and the informative and system-defined flags with their Defined
            // markers.
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            this.IsInformative = attributes.IsInformative;
            this.IsInformativeDefined = attributes.IsInformativeDefined;
            this.IsSystemDefinedDefined = attributes.IsSystemDefinedDefined;
            this.Name = attributes.Name;
            this.SystemDefined = attributes.SystemDefined;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Retrieves an object from the XML in given parameters
        /// </summary>
        /// <param name="xmlReader">An instance of the XML reader where the data is in; valid instance is expected, not nullable</param>
        /// <param name="parentUId">The attribute contains the UID of the parent element, valid string is expeccted not nullable</param>
        /// <returns>
        /// new instance of AttributeTagHandlerAttributesOpns  
        /// </returns>
        /// <exception cref="UserException"> Value of Name, parameters xmlReader.Name and parentUId are mandatory exception</exception>
        /// <exception cref="UserException"> Value of IsInformative isn't convertible to type boolean exception</exception>
        /// <exception cref="UserException"> Value of SystemDefined isn't convertible to type boolean exception</exception>
        public static AttributeTagHandlerAttributesOpns Import(XmlReader xmlReader, string parentUId)
        {
            // Import reads only the start tag's attributes and does not move the reader.
            AttributeTagHandlerAttributesOpns attributeTagHandlerOpnsAttributes = new AttributeTagHandlerAttributesOpns();

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            attributeTagHandlerOpnsAttributes.Name = xmlReader.GetAttribute("Name");
            var informative = xmlReader.GetAttribute("Informative");
            var systemDefined = xmlReader.GetAttribute("SystemDefined");

            bool isUIdDefined = false;
            int uid = 0;
            // Reads the UId attribute, if present, through the shared general attribute import.
            GeneralAttributesOpns.Import(xmlReader, parentUId, ref isUIdDefined, ref uid);

            attributeTagHandlerOpnsAttributes.IsUIdDefined = isUIdDefined;
            attributeTagHandlerOpnsAttributes.UId = uid;

            if (isUIdDefined)
            {
                parentUId = uid.ToString();
            }

            // Name is required. Absent and empty are both reported as missing.
            if (String.IsNullOrEmpty(attributeTagHandlerOpnsAttributes.Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", xmlReader.Name, parentUId);
            }

            // An absent or empty attribute leaves both the value and its Defined marker false.
            if (!String.IsNullOrEmpty(informative))
            {
                bool informativeValue;
                if (bool.TryParse(informative, out informativeValue))
                {
                    attributeTagHandlerOpnsAttributes.IsInformative = informativeValue;
                    attributeTagHandlerOpnsAttributes.IsInformativeDefined = true;
                }
                else
                {
                    OpnsStaticHelper2.ThrowWrongTypeException("Informative", typeof(bool).ToString(), informative, parentUId);
                }
            }

            if (!String.IsNullOrEmpty(systemDefined))
            {
                bool systemDefinedValue;
                if (bool.TryParse(systemDefined, out systemDefinedValue))
                {
                    attributeTagHandlerOpnsAttributes.SystemDefined = systemDefinedValue;
                    attributeTagHandlerOpnsAttributes.IsSystemDefinedDefined = true;
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", "SystemDefined", typeof(bool).ToString(), systemDefined, parentUId);
                }
            }

            return attributeTagHandlerOpnsAttributes;
        }

        /// <summary>
        /// Exports the object of AttributeTagHandlerAttributesOpns into XML for given writer
        /// </summary>
        /// <param name="xmlWriter">An instance of the XML writer where the data is going to be; valid instance is expected, not nullable</param>
        public static void Export(XmlWriter xmlWriter, AttributeTagHandlerAttributesOpns attributeTagHandlerAttributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (attributeTagHandlerAttributes == null)
            {
                throw new ArgumentNullException("attributeTagHandlerAttributes");
            }

            xmlWriter.WriteAttributeString("Name", attributeTagHandlerAttributes.Name);

            // Informative is written only when true. A false value is written as no attribute,
            // which Import reads back as undefined.
            if (attributeTagHandlerAttributes.IsInformative)
            {
                xmlWriter.WriteAttributeString("Informative", attributeTagHandlerAttributes.IsInformative.ToString().ToLowerInvariant());
            }

            // SystemDefined is written whenever it was defined, including when its value is false.
            if (attributeTagHandlerAttributes.IsSystemDefinedDefined)
            {
                xmlWriter.WriteAttributeString("SystemDefined", attributeTagHandlerAttributes.SystemDefined.ToString().ToLowerInvariant());
            }
        }

        /// <summary>
        /// Fills the AttributeTagHandlerAttributesOpns object for given parameters
        /// </summary>
        /// <returns>
        /// new instance of AttributeTagHandlerAttributesOpns .
        /// </returns>
        public static AttributeTagHandlerAttributesOpns Fill(string name, bool? informative = null, bool? systemDefined = null)
        {
            AttributeTagHandlerAttributesOpns attributes = new AttributeTagHandlerAttributesOpns();
            attributes.Name = name;

            // A null argument leaves the flag and its Defined marker false, so the attribute is
            // omitted on export.
            if (informative != null)
            {
                attributes.IsInformative = (bool)informative;
                attributes.IsInformativeDefined = true;
            }

            if (systemDefined != null)
            {
                attributes.SystemDefined = (bool)systemDefined;
                attributes.IsSystemDefinedDefined = true;
            }

            return attributes;
        }

        #region override
        /// <summary>
        /// Validates if current instance equals given instance
        /// </summary>
        /// <param name="other">The other instance of AttributeTagHandlerAttributesOpns which will be compared to (received as type of Object); valid instance is expected, not nullable</param>
        /// <returns>
        /// true if both objects are equal.
        /// </returns>
        public virtual bool Equals(object other, bool isImport)
        {
            AttributeTagHandlerAttributesOpns otherTagHandlerAtrributes = other as AttributeTagHandlerAttributesOpns;

            if (otherTagHandlerAtrributes == null)
            {
                return false;
            }

            bool equal = false;

            // On import, if either side is informative the two count as equal. Otherwise
            // IsInformative is not compared.
            if (isImport == true)
            {
                if (IsInformative || otherTagHandlerAtrributes.IsInformative)
                {
                    return true;
                }

                if (!IsInformative && !otherTagHandlerAtrributes.IsInformative)
                {
                    equal = this.Name == otherTagHandlerAtrributes.Name;
                    equal = equal & this.IsInformativeDefined == otherTagHandlerAtrributes.IsInformativeDefined;
                    equal = equal & this.SystemDefined == otherTagHandlerAtrributes.SystemDefined;
                    equal = equal & this.IsSystemDefinedDefined == otherTagHandlerAtrributes.IsSystemDefinedDefined;
                }
            }
            else
            {
                equal = this.Name == otherTagHandlerAtrributes.Name;
                equal = equal & this.IsInformative == otherTagHandlerAtrributes.IsInformative;
                equal = equal & this.IsInformativeDefined == otherTagHandlerAtrributes.IsInformativeDefined;
                equal = equal & this.SystemDefined == otherTagHandlerAtrributes.SystemDefined;
                equal = equal & this.IsSystemDefinedDefined == otherTagHandlerAtrributes.IsSystemDefinedDefined;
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
        #endregion


        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        void IOpnsAttribute.Import(XmlReader xmlReader, string parentUId)
        {
            AttributeTagHandlerAttributesOpns imported = Import(xmlReader, parentUId);
            this.Name = imported.Name;
            this.IsInformative = imported.IsInformative;
            this.IsInformativeDefined = imported.IsInformativeDefined;
            this.SystemDefined = imported.SystemDefined;
            this.IsSystemDefinedDefined = imported.IsSystemDefinedDefined;
            this.IsUIdDefined = imported.IsUIdDefined;
            this.UId = imported.UId;
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        public void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            Export(xmlWriter, this);
        }

        public Object Clone()
        {
            return new AttributeTagHandlerAttributesOpns(this);
        }
        #endregion
    }
}
