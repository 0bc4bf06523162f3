/*
 * Holds the attributes of a parameter element (name, section, data type, template reference,
 * informative flags and optionally a UId) and converts them between XML attributes and objects.
 * Import runs the base class's import first, then reads this element's attributes and validates
 * that a name exists and that Section parses to the Section enum. Export writes the same values
 * back, leaving out any that are unset. The Fill overloads build instances from parameter data
 * objects or plain values, and Clone goes through the protected copy constructor.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessClone;
using Siemens.Welrator.Lang.ProDiagSv.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnits;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class ParameterAttributesOpns : NamelessParameterAttributesOpns, IOpnsInformativeAttribute
    {
        public ParameterAttributesOpns (string name, bool isInformativeDefined, bool isInformative)
        {
            Name = name;
            IsInformativeDefined = isInformativeDefined;
            IsInformative = isInformative;
        }

        /// <summary>
        /// Marks the UId as set, so Import reports errors against this UId instead of the
        /// caller-supplied parentUId.
        /// </summary>
        public ParameterAttributesOpns (string name, bool isInformativeDefined, bool isInformative, int uId) :
            this(name, isInformativeDefined, isInformative)
        {
            UId = uId;
            IsUIdDefined = true;
        }

        public ParameterAttributesOpns ()
        {}

        /// <summary>
        /// Copies Name, Type, Section, TemplateReference and both informative flags; UId and
        /// IsUIdDefined are not assigned here.
        /// </summary>
        protected ParameterAttributesOpns (ParameterAttributesOpns parameterAttributesOpns) :
            base (parameterAttributesOpns)
        {
            // This check runs only after the base copy constructor has already received the
            // argument.
            if (parameterAttributesOpns == null)
            {
                throw new ArgumentNullException ("parameterAttributesOpns");
            }

            Name = parameterAttributesOpns.Name;
            Type = parameterAttributesOpns.Type;
            Section = parameterAttributesOpns.Section;
            TemplateReference = parameterAttributesOpns.TemplateReference;
            IsInformativeDefined = parameterAttributesOpns.IsInformativeDefined;
            IsInformative = parameterAttributesOpns.IsInformative;
        }

        // Provide extended implementation to base class.
        public override void Import (XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // do import that belongs to the core class
            base.Import (xmlReader, parentUId);

            // When this parameter has its own UId, every error raised below names this UId rather
            // than the parent's.
            if(IsUIdDefined)
            {
                parentUId = UId.ToString();
            }

            // do import for this class
            Name = xmlReader.GetAttribute ("Name");
            // Section is held as text until it is validated; if the attribute is absent, the
            // current Section value is left unchanged.
            var sectionText = xmlReader.GetAttribute ("Section");
            Type = xmlReader.GetAttribute ("Type");
            TemplateReference = xmlReader.GetAttribute ("TemplateReference");

            // A missing or empty Name raises a user-facing error before the name's syntax is
            // checked by CheckForName.
            if (string.IsNullOrEmpty (Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", "Parameter", parentUId);
            }
            OpnsStaticHelper.CheckForName (Name, "Name", "Parameter", parentUId);

            if (sectionText != null)
            {
                Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section sectionAsEnum;
                // Enum.TryParse is case-sensitive by default and also accepts numeric strings, so
                // "1" parses even though it is not a member name.
                if (!Enum.TryParse (sectionText, out sectionAsEnum))
                {
                    OpnsStaticHelper2.ThrowWrongTypeException (
                        "Section",
                        typeof (Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section).ToString (),
                        sectionText,
                        parentUId);
                }
                this.Section = sectionAsEnum;
            }
        }

        /// <summary>
        /// Only Name is set, so Section, Type and TemplateReference stay null and Export writes
        /// just Name plus any UId.
        /// </summary>
        internal static ParameterAttributesOpns Fill (IParameterDataEOM parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            var parameterAttributesOpns = new ParameterAttributesOpns()
            {
                Name = parameter.PinName
            };
            return parameterAttributesOpns;
        }

        internal static ParameterAttributesOpns Fill (ICallParameterDataEOM parameter)
        {
            // Casting to object makes this a pure reference check that bypasses any user-defined
            // == operator.
            if ((object)parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            // The template reference is passed as null, so the result never has one.
            var parameterAttributesOpns =
                Fill(parameter.Name, parameter.Section.Value, parameter.Type, null);

            return parameterAttributesOpns;
        }

        public static ParameterAttributesOpns Fill (string name, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section, string type, string templateReference)
        {
            var parameterAttributesOpns = new ParameterAttributesOpns ();
            parameterAttributesOpns.Name = name;
            parameterAttributesOpns.Section = section;
            parameterAttributesOpns.Type = type;
            // Null and empty are treated alike: TemplateReference stays null,
            // IsTemplateRefernceDefined is false, and Export omits the attribute.
            if (!string.IsNullOrEmpty(templateReference))
            {
                parameterAttributesOpns.TemplateReference = templateReference;
            }
            return parameterAttributesOpns;
        }

        /// <summary>
        /// Writes attributes in this order: Name (required), then Section, Type, TemplateReference
        /// and Informative when set, and finally the UId.
        /// </summary>
        public static void Export (XmlWriter xmlWriter, ParameterAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            // Export name since it's mandatory.
            if (string.IsNullOrEmpty(attributes.Name))
            {
                throw new ArgumentException("The name for parameter is mandatory.", "attributes");
            }
            else
            {
                xmlWriter.WriteAttributeString("Name", attributes.Name);
            }

            // The enum's ToString gives the member name, which is the form Import parses back.
            if (attributes.IsSectionDefined)
            {
                xmlWriter.WriteAttributeString("Section", attributes.Section.ToString());
            }

            if (attributes.IsTypeDefined)
            {
                xmlWriter.WriteAttributeString("Type", attributes.Type);
            }

            if (attributes.IsTemplateRefernceDefined)
            {
                xmlWriter.WriteAttributeString("TemplateReference", attributes.TemplateReference);
            }

            // Only a true value is written, and IsInformativeDefined is never exported. Import
            // does not read Informative at all, so this flag does not survive a round trip through
            // this class.
            if (attributes.IsInformative)
            {
                xmlWriter.WriteAttributeString("Informative", "true");
            }

            GeneralAttributesOpns.ExportUId (attributes, xmlWriter);
        }

        // Provide extended implementation to base class.
        public override void Export (XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // The flags are ignored, so every export writes the same attributes.
            Export (xmlWriter, this);
        }

        // Provide extended implementation to base class
        public override bool Equals (object obj, bool isImport)
        {
            // obj must be a non-null ParameterAttributesOpns; otherwise the cast or the member
            // access throws. Neither isImport nor the informative flags affect the result.
            var toCompare = (ParameterAttributesOpns) obj;
            return (toCompare.Name == Name) && (toCompare.UId == UId) &&
                (toCompare.IsUIdDefined == IsUIdDefined) && (toCompare.Type == Type) &&
                (toCompare.Section == Section) && (toCompare.TemplateReference == TemplateReference);
        }

        public override object Clone()
        {
            return new ParameterAttributesOpns(this);
        }

        public string Name { get; set; }

        /// <summary>
        /// Nullable, so an absent Section can be told apart from the enum's default value.
        /// </summary>
        public Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section? Section { get; set; }

        public bool IsSectionDefined
        {
            get { return Section.HasValue; }
        }

        public string Type { get; set; }

        public bool IsTypeDefined
        {
            get
            {
                // An empty string counts as undefined, the same as null.
                return !(String.IsNullOrEmpty(Type));
            }
        }

        public string TemplateReference { get; set; }

        public bool IsTemplateRefernceDefined
        {
            get
            {
                return !(String.IsNullOrEmpty(TemplateReference));
            }
        }

        public bool IsInformativeDefined { get; set; }

        public bool IsInformative { get; set; }
    }
}
