/*
 * Holds the attributes of a template value (a name, a TemplateType and an optional UId) and
 * converts them between XML attributes and objects. Reading goes through the static
 * ImportWithInstance: it reads the general UId first, then Name and Type, checks each one and
 * raises UserException feedback that names the nearest known UId. The instance Import then copies
 * the four fields of that result onto itself. Writing goes through the static Export, which writes
 * Name, then Type, then the UId. The Fill overloads build instances without a UId, and Equals
 * compares all four fields.
 */
using System;
using System.Xml;

using Siemens.Automation.Opns.ObjectModel;

using Siemens.Welrator.PlcLanguages.ErrorLogging;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.DtErrorLogging.DOLExternal;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.OpennessConfigReader;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Structured text template value attributes structure
    /// </summary>
    public class TemplateValueAttributesOpns : GeneralAttributesOpns
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TemplateValueAttributesOpns()
        {
        }

        /// <summary>
        /// Copy contructor.
        /// </summary>
        public TemplateValueAttributesOpns(TemplateValueAttributesOpns attributes)
        {
            // Clone depends on this constructor, so a null source is rejected instead of producing
            // a default-valued copy.
            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }

            // These four fields are exactly the ones Equals compares, so a copy always equals its
            // source.
            this.UId = attributes.UId;
            this.IsUIdDefined = attributes.IsUIdDefined;
            this.Name = attributes.Name;
            this.Type = attributes.Type;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TemplateValueAttributesOpns(string name, TemplateType templateType)
        {
            // UId keeps its default value; IsUIdDefined false marks it as not given.
            this.IsUIdDefined = false;
            this.Name = name;
            this.Type = templateType;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TemplateValueAttributesOpns(string name, TemplateType templateType, int UId)
            : this(name, templateType)
        {
            // The chained constructor first sets IsUIdDefined to false and this line reverses it,
            // so any UId passed here, 0 included, counts as defined.
            this.UId = UId;
            this.IsUIdDefined = true;
        }

        /// <summary>
        /// Constructor based on xmlReader.
        /// </summary>
        public TemplateValueAttributesOpns(XmlReader xmlReader, string parentUId)
        {
            // ImportWithInstance checks for null again, so a null reader is rejected on both entry
            // paths.
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            Import(xmlReader, parentUId);
        }

        /// <summary>
        /// Name attribute
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Template type
        /// </summary>
        public TemplateType Type { get; set; }

        /// <summary>
        /// Method reads structured text template value attributes from xmlReader
        /// </summary>
        /// <param name="xmlReader">Source xml reader</param>
        /// <param name="parentUId">Parent UId</param>
        public override void Import(XmlReader xmlReader, string parentUId)
        {
            // All reading and validation happen on a separate instance, and this object's fields
            // are assigned only after that succeeds, so a failed import leaves this object
            // unchanged.
            var templateParameter = ImportWithInstance(xmlReader, parentUId);

            this.UId = templateParameter.UId;
            this.IsUIdDefined = templateParameter.IsUIdDefined;
            this.Name = templateParameter.Name;
            this.Type = templateParameter.Type;
        }

        /// <summary>
        /// Writes structured text template value attributes to xmlWriter
        /// </summary>
        /// <param name="xmlWriter">Destination xml writer</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // The flags are not passed on, so the output is the same for every flag value.
            Export(xmlWriter, this);
        }

        /// <summary>
        /// Method reads structured text template value attributes from xmlReader
        /// </summary>
        /// <param name="xmlReader">Source xml reader</param>
        /// <param name="parentUId">Parent UId</param>
        public static TemplateValueAttributesOpns ImportWithInstance(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            var attributes = new TemplateValueAttributesOpns();

            #region General attributes

            bool isDefined = false;
            int uid = 0;
            // When the element has a UId, it replaces parentUId for the rest of the method, so
            // every later error message points at this element. For example, UId="5" makes the
            // Name and Type feedback name "5" instead of the parent.
            GeneralAttributesOpns.Import(xmlReader, parentUId, ref isDefined, ref uid);
            if (isDefined)
            {
                parentUId = uid.ToString();
            }

            attributes.IsUIdDefined = isDefined;
            attributes.UId = uid;

            #endregion

            #region StructuredText Array attributes

            // GetAttribute returns null for an absent attribute, so both a missing and an empty
            // Name or Type reach the IsNullOrEmpty checks below.
            attributes.Name = xmlReader.GetAttribute("Name");
            string strType = xmlReader.GetAttribute("Type");

            #region Check Name/Type

            if (String.IsNullOrEmpty(attributes.Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", new MultilingualText("TemplateParameter"), new MultilingualText(parentUId));
            }

            // The format check on Name runs only after the emptiness check has passed; it reports
            // against attribute "Name" of element "TemplateValue".
            OpnsStaticHelper.CheckForName(attributes.Name, "Name", "TemplateValue", parentUId);

            if (String.IsNullOrEmpty(strType))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingType", new MultilingualText(parentUId));
            }

            // Lower-casing and passing ignoreCase both make the match case-insensitive.
            // Enum.TryParse also accepts a numeric string.
            if (!Enum.TryParse(strType.ToLowerInvariant(), true, out TemplateType type))
            {
                // The feedback carries the raw strType as the user wrote it, not the lower-cased
                // form.
                OpnsStaticHelper2.ThrowWrongTypeException("Combination", typeof(TemplateType).ToString(), strType, parentUId);
            }
            attributes.Type = type;

            #endregion

            #endregion

            return attributes;
        }

        internal static TemplateValueAttributesOpns Fill(
            ITemplateVariableEOM templateParameter, ISTLCallInfoDataEOM callInfo)
        {
            // Only callInfo is required to be non-null; the result is built from the Type and Name
            // of templateParameter alone.
            if (callInfo == null)
            {
                throw new ArgumentNullException(nameof(callInfo));
            }
            return Fill(templateParameter.Type, templateParameter.Name);
        }

        internal static TemplateValueAttributesOpns Fill(TemplateType type, string name)
        {
            // Instances from Fill keep UId at its default and IsUIdDefined false.
            TemplateValueAttributesOpns attributes = new TemplateValueAttributesOpns();
            attributes.Type = type;
            attributes.Name = name;
            return attributes;
        }

        /// <summary>
        /// Writes structured text template value attributes to xmlWriter
        /// </summary>
        /// <param name="xmlWriter">Destination xml writer</param>
        public static void Export(XmlWriter xmlWriter, TemplateValueAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }

            // A missing Name blocks export in the same way it blocks import; the Type is always
            // written.
            if (String.IsNullOrEmpty(attributes.Name))
            {
                throw new ArgumentException("The name for template parameter is mandatory.");
            }

            xmlWriter.WriteAttributeString("Name", attributes.Name);
            // The Type text comes from the EnumGetHelper mapping rather than from the enum's
            // ToString; Import parses it back without regard to case.
            xmlWriter.WriteAttributeString("Type", EnumGetHelper.GetOpennessTemplateType(attributes.Type));

            // The UId is written after Name and Type.
            ExportUId(attributes, xmlWriter);
        }

        /// <summary>
        /// Determines whether this instance equals to another one
        /// </summary>
        /// <param name="obj">Another instance</param>
        /// <param name="isImport">isImport flag is for implicit conversion</param>
        /// <returns>True if instances are equal, False otherwise</returns>
        public override bool Equals(object obj, bool isImport)
        {
            // Objects of another type, like null, reach the false branch.
            var attributes = obj as TemplateValueAttributesOpns;
            if (attributes == null)
            {
                return false;
            }

            // UId values are compared even when neither side defines one, so two instances that
            // differ only in an unused UId value are unequal.
            return ((this.IsUIdDefined == attributes.IsUIdDefined) &&
                (this.UId == attributes.UId) &&
                (this.Name == attributes.Name) &&
                (this.Type == attributes.Type));
        }

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns>Cloned instance of this class</returns>
        public override object Clone()
        {
            // The copy constructor copies all four fields.
            return new TemplateValueAttributesOpns(this);
        }
    }
}
