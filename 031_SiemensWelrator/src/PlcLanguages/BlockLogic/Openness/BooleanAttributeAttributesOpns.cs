using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Automation.CommonServices;

    /// <summary>
    /// Represents an openness boolean attribute.
    /// 
    /// this is the representation of the xml element called BooleanAttribute
    /// </summary>    
    public class BooleanAttributeAttributesOpns : GeneralAttributesOpns, IOpnsInformativeAttribute
    {
        /// <summary>
        /// Name of the boolean attribute
        /// </summary>
        /// <remarks>Default empty</remarks>
        public string Name { get; set; }

        /// <summary>
        /// False if Name is null or empty string otherwise true is returned
        /// </summary>
        public bool IsNameDefined
        {
            // An empty string and null are both treated as no name.
            get { return !string.IsNullOrEmpty(this.Name); }
        }

        /// <summary>
        /// Determines if the Attribute is Informative
        /// </summary>
        public bool IsInformativeDefined { get; set; }

        /// <summary>
        /// Gets a value indicating whether is Informative
        /// </summary>
        public bool IsInformative { get; set; }

        /// <summary>
        /// Determines if the Attribute is SystemDefined
        /// </summary>
        public bool IsSystemDefinedDefined { get; set; }

        /// <summary>
        /// Determines if the Attribute is SystemDefined.
        /// </summary>
        public bool IsSystemDefined { get; set; }

        /// <summary>
        /// Ctor
        /// </summary>
        public BooleanAttributeAttributesOpns()
        {
            this.IsInformative = false;
            this.IsInformativeDefined = false;
            this.IsSystemDefined = false;
            this.IsSystemDefinedDefined = false;
            this.Name = string.Empty;
        }

        /// <summary>
        /// Copy ctor
        /// </summary>
        /// <param name="attr">the other instance</param>
        public BooleanAttributeAttributesOpns(BooleanAttributeAttributesOpns attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            this.IsInformative = attr.IsInformative;
            this.IsInformativeDefined = attr.IsInformativeDefined;
            this.IsSystemDefined = attr.IsSystemDefined;
            this.IsSystemDefinedDefined = attr.IsSystemDefinedDefined;
            this.Name = attr.Name;
            this.IsUIdDefined = attr.IsUIdDefined;
            this.UId = attr.UId;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlReader">a reader to openness xml data</param>
        /// <param name="parentUId">the parent identifier used in exceptions</param>
        public BooleanAttributeAttributesOpns(XmlReader xmlReader, string parentUId)
        {
            // This goes through the virtual Import, which validates the attributes and can raise
            // feedback while the object is being constructed.
            this.Import(xmlReader, parentUId);
        }

        /// <summary>
        /// This constructor sets the content of the attributes and
        /// sets correctly the state of complex attributes belonging
        /// to this attributes set.        
        /// </summary>
        /// <param name="name">the attribute</param>              
        /// <param name="isInformative">the informative state of the attribute</param>        
        /// <param name="uId">uid as a number</param>        
        public BooleanAttributeAttributesOpns(string name, bool isInformative, int uId)            
            : this(name, uId)
        {
            this.IsInformative = isInformative;
            this.IsInformativeDefined = true;
        }

        /// <summary>
        /// This constructor sets the content of the attributes and
        /// sets correctly the state of complex attributes belonging
        /// to this attributes set.        
        /// </summary>
        /// <param name="name">the attribute name</param>                  
        /// <param name="uId">uid as a number</param> 
        public BooleanAttributeAttributesOpns(string name, int uId)
        {
            this.Name = name;            
            // Attributes built in code always carry a UId, so they pass the same UId check that
            // Import enforces.
            this.IsUIdDefined = true;
            this.UId = uId;            
        }

        /// <summary>
        /// Import the given xml structure representing the openness attributes into
        /// the current attributes openness object.
        /// </summary>
        /// <param name="xmlReader">reference to xml input stream</param>
        /// <param name="parentUId">parent's identifier used in exceptions during import (optional only needed for error checking)</param>        
        public override void Import(XmlReader xmlReader, string parentUId)
        {
            System.Int32 uId = 0;
            System.Boolean isUidDefined = false;
            bool isInformative = false;
            bool isInformativeDefined = false;
            // The UId is read first so that later feedback messages can cite this element's own
            // UId instead of the parent's.
            GeneralAttributesOpns.Import(xmlReader, parentUId, ref isUidDefined, ref uId);
            GeneralAttributesOpns.Import(xmlReader, parentUId, ref isInformativeDefined, ref isInformative);

            this.IsUIdDefined = isUidDefined;
            this.UId = uId;
            this.IsInformativeDefined = isInformativeDefined;
            this.IsInformative = isInformative;
            if (isUidDefined)
            {
                parentUId = uId.ToString();
            }

            // The UId is mandatory, and its absence is reported before the name is checked.
            if (!IsUIdDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", "UId", xmlReader.Name, parentUId);
            }

            string informativeAttr = xmlReader.GetAttribute("Informative");
            // Any Informative attribute present sets the flag to true, whatever its text, even
            // "false".
            if (informativeAttr != null)
            {
                this.IsInformativeDefined = true;
                this.IsInformative = true;
            }

            this.Name = xmlReader.GetAttribute("Name");
            // Informative attributes may omit the name. All others must have a valid, non-empty
            // name.
            if (!IsInformative)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", "Name", parentUId);
                }

                OpnsStaticHelper.CheckForName(this.Name, "Name", "BooleanAttribute", parentUId);
            }

            string systemDefinded = xmlReader.GetAttribute("SystemDefined");
            // Unlike Informative, a present SystemDefined attribute counts as true unless its
            // text is false or 0.
            if (systemDefinded != null)
            {
                this.IsSystemDefined = systemDefinded.Trim() != "false" && systemDefinded.Trim() != "0";
                this.IsSystemDefinedDefined = true;
            }
        }

        /// <summary>
        /// Exports the openness attributes information as xml to the given xml output stream.
        /// </summary>
        /// <param name="xmlWriter">reference to xml output stream</param>
        /// <param name="flags">openness export flags</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (this.IsNameDefined)
            {
                xmlWriter.WriteAttributeString("Name", this.Name);
            }

            // Informative is written only when it is true. A false value is never exported,
            // because Import would read any present attribute as true.
            if (this.IsInformativeDefined && this.IsInformative)
            {
                xmlWriter.WriteAttributeString("Informative", "true");
            }

            if (IsSystemDefinedDefined)
            {
                xmlWriter.WriteAttributeString("SystemDefined", this.IsSystemDefined.ToString().ToLowerInvariant());
            }

            // The UId is written last, after the named attributes.
            GeneralAttributesOpns.ExportUId(this, xmlWriter);
        }

        /// <summary>
        /// Checks if the other object has the same attributes as this. On import informative
        /// attributes are treated as equal.
        /// </summary>
        /// <param name="obj">the other object</param>
        /// <returns>true, if the current object has the same attributes as the given on</returns>
        public override bool Equals(object obj, bool isImport)
        {
            BooleanAttributeAttributesOpns other = obj as BooleanAttributeAttributesOpns;
            if (other == null)
            {
                return false;
            }

            // only for import
            if (isImport && ((this.IsInformativeDefined && this.IsInformative) || (other.IsInformativeDefined && other.IsInformative)))
            {
                return true;
            }

            bool result = this.IsUIdDefined == other.IsUIdDefined && this.UId == other.UId;
            result &= this.IsNameDefined == other.IsNameDefined && this.Name == other.Name;
            result &= this.IsInformativeDefined == other.IsInformativeDefined && this.IsInformative == other.IsInformative;
            result &= this.IsSystemDefinedDefined == other.IsSystemDefinedDefined && this.IsSystemDefined == other.IsSystemDefined;
            return result;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="System.Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object</param>        
        /// <returns>true or false</returns>
        public override bool Equals(object obj)
        {
            // Plain Equals applies the strict, non-import comparison.
            return Equals(obj, false);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash is the base class's own, not one built from the compared fields, so equal
            // instances need not share a hash code.
            return base.GetHashCode();
        }

        /// <summary>
        /// The instance is to be cloned 
        /// </summary>
        /// <returns>Returns a new instance</returns>
        public override object Clone()
        {
            return new BooleanAttributeAttributesOpns(this);
        }
    }
}
