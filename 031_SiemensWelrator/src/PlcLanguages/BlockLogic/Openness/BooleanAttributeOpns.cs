using System;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Automation.CommonServices;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

    /// <summary>
    /// Represents an openness Boolean attribute.
    /// </summary>
    public class BooleanAttributeOpns : GeneralOpns
    {
        /// <summary>
        /// Condition, if quotes are applied attribute
        /// </summary>
        internal const string s_HasQuotesStr = "HasQuotes";

        /// <summary>
        ///HasHash attribute name
        /// </summary>
        internal const string s_HasHashStr = "HasHash";

        /// <summary>
        /// the  HasPercentage Attribute name
        /// </summary>
        internal const string s_HasPercentageStr = "HasPercentage";

        /// <summary>
        /// String constant for 'true' type values
        /// </summary>
        internal const string s_BoolValTRUE = "true";

        /// <summary>
        ///  boolean value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Getter determines if the attribute is HasHash or not
        /// </summary>
        public bool IsHashed
        {
            // Value must not be null here. Import and Clear both leave it non-null, but the value
            // constructor can store null.
            get
            {
                BooleanAttributeAttributesOpns attributes = (BooleanAttributeAttributesOpns)this.Attributes;
                // Only the exact lowercase "true" counts, and the name must match exactly, so
                // "True" or "hasHash" are not treated as hashed.
                return attributes.IsNameDefined &&                 
                    attributes.Name == s_HasHashStr &&
                    Value.Equals(s_BoolValTRUE);
            }
        }

        /// <summary>
        /// Getter determines if the attribute is HasQuote or not
        /// </summary>
        public bool IsQuoted
        {
            get
            {
                BooleanAttributeAttributesOpns attributes = (BooleanAttributeAttributesOpns)this.Attributes;
                return attributes.IsNameDefined &&                    
                    attributes.Name == s_HasQuotesStr &&
                    Value.Equals(s_BoolValTRUE);                    
            }
        }

        /// <summary>
        /// Getter determines if he HasHash is Defined
        /// </summary>
        public bool IsHashDefined
        {
            get
            {
                BooleanAttributeAttributesOpns attributes = (BooleanAttributeAttributesOpns)this.Attributes;
                // This reports only whether the name is HasHash and ignores the value, so an
                // attribute set to "false" still counts as defined.
                return attributes.Name == s_HasHashStr;
            }
        }

        /// <summary>
        /// Getter determines if HasQuotes is Defined
        /// </summary>
        public bool IsQuoteDefined
        {
            get
            {
                BooleanAttributeAttributesOpns attributes = (BooleanAttributeAttributesOpns)this.Attributes;
                return attributes.Name == s_HasQuotesStr;                
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public BooleanAttributeOpns()
        {
            // Clear sets non-null defaults. The constructors chained through this() then overwrite
            // them.
            this.Clear();
        }

        /// <summary>
        /// Apparent ctor. Applied attributes, boolean value and programming language
        /// are set by the parameters given by the caller.
        /// </summary>
        /// <param name="attributes">Openness specific attributes</param>
        /// <param name="value"> the boolean value</param>
        /// <param name="language"> the programming language</param>
        public BooleanAttributeOpns(BooleanAttributeAttributesOpns attributes, string value, ProgrammingLanguage language)
            : this()
        {
            this.Language = language;
            this.Value = value;
            // The given attributes object is kept as passed, not copied, so the caller and this
            // instance share it.
            this.Attributes = attributes;
        }

        /// <summary>
        /// Apparent above ctor. Additional parameters are facaded 
        /// </summary>
        /// <param name="xmlReader">XmlReader instance</param>
        /// <param name="language"> the programming language</param>
        /// <param name="parentUId"> for checking purposes</param>
        /// <param name="extraParams"> for checking purposes</param>
        public BooleanAttributeOpns(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.UNDEFINED, string parentUId = "", object extraParams = null)
            : this()
        {
            Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Copy ctor
        /// </summary>        
        /// <param name="opns">boolean attribute openness object, where all information are copied from</param>
        public BooleanAttributeOpns(BooleanAttributeOpns opns)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            if (opns.Attributes != null)
            {
                this.Attributes = new BooleanAttributeAttributesOpns((BooleanAttributeAttributesOpns)opns.Attributes);
            }            

            this.Language = opns.Language;            
            this.Value = opns.Value;
        }

        /// <summary>
        /// Import the xml structure from the given XML reader into
        /// the current object.
        /// </summary>
        /// <param name="xmlReader">XmlReader instance</param>
        /// <param name="language"></param>
        /// <param name="parentUId"></param>
        /// <param name="extraParams"></param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.UNDEFINED, string parentUId = "", object extraParams = null)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // The attributes are read while the reader is still on the element, because the
            // following Read moves it on to the text content.
            this.Attributes = new BooleanAttributeAttributesOpns(xmlReader, parentUId);
            this.Language = language;            
            // Value is taken from the node after the start tag, so an empty element or one with a
            // nested element gives an empty or unexpected value and fails the check below.
            xmlReader.Read();
            this.Value = xmlReader.Value;
            if (((BooleanAttributeAttributesOpns)this.Attributes).IsUIdDefined)
            {
                // From here on, feedback messages identify this element's own UId rather than its
                // parent's.
                parentUId = ((BooleanAttributeAttributesOpns)this.Attributes).UId.ToString();
            }

            // Only the lowercase literals "true" and "false" are accepted. For example, "True" or
            // "1" is rejected.
            if (string.IsNullOrEmpty(this.Value) || (this.Value != s_BoolValTRUE && this.Value != "false"))
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
            }

            BooleanAttributeAttributesOpns att = (BooleanAttributeAttributesOpns)this.Attributes;

            // HasQuotes and HasHash are valid only for STL. For any other language they are
            // reported as unsupported.
            if (language != ProgrammingLanguage.STL)
            {
                if (att.IsNameDefined)
                {
                    if (att.Name == s_HasQuotesStr || att.Name == s_HasHashStr)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
                    }
                }
            }
        }

        /// <summary>
        /// Exports the boolean attribute as xml into the given writer according to the given flag
        /// </summary>
        /// <param name="xmlWriter">the xml writer</param>
        /// <param name="flags">the export flags</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            BooleanAttributeAttributesOpns att = (BooleanAttributeAttributesOpns)this.Attributes;
            // Attributes whose value is "false" are left out of the export completely. On
            // re-import an absent flag therefore reads the same as false.
            if (att.IsNameDefined && this.Value == BooleanAttributeOpns.s_BoolValTRUE && this.CanExport(flags))
            {
                xmlWriter.WriteStartElement("BooleanAttribute");

                // Export the Attribute
                this.Attributes.Export(xmlWriter, flags);

                // Export the Boolean Value
                xmlWriter.WriteValue(this.Value);

                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Clear the object to the default values (not hashed, empty string)
        /// </summary>
        public override void Clear()
        {                        
            this.Attributes = new BooleanAttributeAttributesOpns();            
            this.Language = ProgrammingLanguage.UNDEFINED;
            this.Value = string.Empty;
        }

        /// <summary>
        /// Attribute Creation
        /// </summary>
        /// <param name="opns">instance of structured container </param>
        /// <param name="isHashed">Bool value - true if the attribute should be hashed</param>
        /// <param name="uidprovider"> supporting function for UId generation</param>        
        internal static void FillHash(StructuredOpnsClass opns, bool isHashed, UIdProvider uidprovider)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            if (uidprovider == null)
            {
                throw new ArgumentNullException("uidprovider");
            }

            // Nothing is added when the flag is false, so a false flag never reaches the
            // container. A UId is drawn from the provider only when one is needed.
            if (isHashed)
            {
                BooleanAttributeOpns booleanAttrHash = new BooleanAttributeOpns(
                    new BooleanAttributeAttributesOpns(s_HasHashStr, uidprovider.GetUId()),                    
                    s_BoolValTRUE,
                    ProgrammingLanguage.STL);
                opns.StructuredItems.Add(booleanAttrHash);
            }
        }

        /// <summary>
        /// Attribute Creation
        /// </summary>
        /// <param name="opns">instance of structured container </param>
        /// <param name="isQuote">Bool value - true if the attribute should be quoted</param>
        /// <param name="uidprovider"> supporting function for UId generation</param>        
        internal static void FillQuote(StructuredOpnsClass opns, bool isQuote, UIdProvider uidprovider)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            if (uidprovider == null)
            {
                throw new ArgumentNullException("uidprovider");
            }

            // Same rule as FillHash: a UId is used up only when a quoted attribute is actually
            // added.
            if (isQuote)
            {
                BooleanAttributeOpns booleanAttrQuote = new BooleanAttributeOpns(
                    new BooleanAttributeAttributesOpns(s_HasQuotesStr, uidprovider.GetUId()),                    
                    s_BoolValTRUE,
                    ProgrammingLanguage.STL);
                opns.StructuredItems.Add(booleanAttrQuote);
            }
        }

        /// <summary>
        /// Checks if the other object has the same attributes as this.
        /// </summary>
        /// <param name="obj">the other object</param>
        /// <returns>true, if the current object has the same attributes as the given on</returns>
        public override bool Equals(object obj, bool isImport)
        {
            BooleanAttributeOpns otherNetwork = obj as BooleanAttributeOpns;

            if(otherNetwork == null) 
            {
                return false;
            }

            // Value must not be null on this side, or Equals throws.
            return this.Language == otherNetwork.Language &&
                   this.Attributes.Equals(otherNetwork.Attributes) &&
                   this.Value.Equals(otherNetwork.Value);
        }

        /// <summary>
        /// The instance is to be cloned 
        /// </summary>
        /// <returns>Returns a new instance</returns>
        public override object Clone()
        {
            return new BooleanAttributeOpns(this);
        }
    }
}
