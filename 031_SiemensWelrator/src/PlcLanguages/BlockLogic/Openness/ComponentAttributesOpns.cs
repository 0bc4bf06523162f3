using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.PlcLanguages.Opns.Enumerations;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Opns.Utilities;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.ImportIdent;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    #region ComponentAttributesOpns

    /// <summary>
    /// Holds the attributes of a component.
    /// </summary>
    public partial class ComponentAttributesOpns : GeneralAttributesOpns
    {
        internal const string s_SimpleAccessModifierNone = "None";
        internal const string s_SimpleAccessModifierPeripherie = "Periphery";
        internal const string s_SimpleAccessModifierQuality = "QualityInformation";

        /// <summary>
        /// Gets/sets the component name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets/sets the dereference kind associated to the COMPONENT-attributes AccessModifier
        /// </summary>
        internal DereferenceKindOPNS DereferenceKind { get; set; }

        /// <summary>
        /// Gets/sets the slice access modifer.
        /// </summary>
        public AccessModifier SliceAccessModifier { get; set; }

        /// <summary>
        /// Gets/sets whether the SliceAccessModifer is defined.
        /// </summary>
        public bool IsSliceAccessModifierDefined { get; set; }

        /// <summary>
        /// Gets/sets the simple access modifier.
        /// </summary>
        public SimpleAccessModifier SimpleAccessModifier { get; set; }

        /// <summary>
        /// Gets/sets whether the SimpleAccessModifier is defined.
        /// </summary>
        public bool IsSimpleAccessModifierDefined { get; set; }

        /// <summary>
        /// Gets/sets whether the AccessModifier is defined.
        /// </summary>
        public bool IsAccessModifierDefined { get; set; }

        /// <summary>
        /// Creates an instance of the <ref>ComponentAttributesOpns</ref> class with no data.
        /// </summary>
        public ComponentAttributesOpns()
            : base() { }

        /// <summary>
        /// Creates an instance of the <ref name="ComponentAttributesOpns"/> class with the specified name.
        /// </summary>
        /// <param name="name">The component's name.</param>
        public ComponentAttributesOpns(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// Creates an instance of the <ref name="ComponentAttributesOpns"/> with specified name and UId.
        /// </summary>
        /// <param name="name">The component's name.</param>
        /// <param name="uId">The component's UId.</param>
        public ComponentAttributesOpns(string name, int uId)
            : this(name)
        {
            UId = uId;
            IsUIdDefined = true;
        }

        /// <summary>
        /// Creates an instance of the <ref name="ComponentAttributesOpns"/> class with the specified name and access modifiers.
        /// </summary>
        /// <param name="name">The component's name.</param>
        /// <param name="simpleAccessModifier">The its access modifier.</param>
        /// <param name="sliceAccessModifier">The its slice access modifier.</param>
        /// <param name="uId">The component's UId.</param>
        public ComponentAttributesOpns(string name, SimpleAccessModifier simpleAccessModifier, AccessModifier sliceAccessModifier, int uId)
        {
            Name = name;
            SimpleAccessModifier = simpleAccessModifier;
            // A zero enum value marks the modifier as undefined, so Export omits the attribute for
            // it.
            if (simpleAccessModifier == 0)
            {
                IsSimpleAccessModifierDefined = false;
            }
            else
            {
                IsSimpleAccessModifierDefined = true;
            }
            SliceAccessModifier = sliceAccessModifier;
            // Same rule as above: a zero slice modifier is treated as not given.
            if (sliceAccessModifier == 0)
            {
                IsSliceAccessModifierDefined = false;
            }
            else
            {
                IsSliceAccessModifierDefined = true;
            }
            IsUIdDefined = true;
            UId = uId;
        }

        /// <summary>
        /// Creates an instance of the <ref name="ComponentAttributesOpns"/> class with the specified component name,
        /// slice access modifier and access modifier
        /// </summary>
        /// <param name="name">the component's name</param>
        /// <param name="sliceAccessModifier">the access modifier for the slice access operand</param>
        /// <param name="derefKind">indicates the kind of dereference operand (if the operand contains more than one dereference part)</param>
        internal ComponentAttributesOpns(string name, AccessModifier sliceAccessModifier, DereferenceKindOPNS derefKind)
        {
            Name = name;
            DereferenceKind = derefKind;
            // The access modifier attribute is written only for a dereference kind other than
            // None.
            if (derefKind == DereferenceKindOPNS.None)
            {
                IsAccessModifierDefined = false;
            }
            else
            {
                IsAccessModifierDefined = true;
            }
            SliceAccessModifier = sliceAccessModifier;
            if (sliceAccessModifier == 0)
            {
                IsSliceAccessModifierDefined = false;
            }
            else
            {
                IsSliceAccessModifierDefined = true;
            }
        }

        /// <summary>
        /// Creates a deep copy of a ComponentAttributesOpns instance.
        /// </summary>
        /// <param name="componentAttributesOpns">The instance to clone.</param>
        public ComponentAttributesOpns(ComponentAttributesOpns componentAttributesOpns)
            : base(componentAttributesOpns)
        {
            if (componentAttributesOpns == null)
            {
                throw new ArgumentNullException("componentAttributesOpns");
            }
            DereferenceKind = componentAttributesOpns.DereferenceKind;
            IsSimpleAccessModifierDefined = componentAttributesOpns.IsSimpleAccessModifierDefined;
            IsSliceAccessModifierDefined = componentAttributesOpns.IsSliceAccessModifierDefined;
            Name = componentAttributesOpns.Name;
            SimpleAccessModifier = componentAttributesOpns.SimpleAccessModifier;
            SliceAccessModifier = componentAttributesOpns.SliceAccessModifier;
            IsAccessModifierDefined = componentAttributesOpns.IsAccessModifierDefined;
        }

        /// <summary>
        /// Unlike the other constructors, this one marks the access modifier defined even when the
        /// kind is None.
        /// </summary>
        internal ComponentAttributesOpns(string name, DereferenceKindOPNS accessModifier, int uId)
            : this()
        {
            Name = name;
            DereferenceKind = accessModifier;
            IsAccessModifierDefined = true;
            UId = uId;
            IsUIdDefined = true;
        }

        /// <summary>
        /// Exports the attributes of the component to the xml file..
        /// </summary>
        /// <param name="xmlWriter">The xmlWriter to which to export.</param>
        /// <param name="attributes">The attributes to export.</param>
        public static void Export(XmlWriter xmlWriter, ComponentAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            // A name is required; without it the exported element could not be matched back on
            // import.
            if (String.IsNullOrEmpty(attributes.Name))
            {
                throw new ArgumentException("The name of the component should not be empty.", "attributes");
            }
            xmlWriter.WriteAttributeString("Name", attributes.Name);

            if (attributes.IsSliceAccessModifierDefined == true)
            {
                xmlWriter.WriteAttributeString("SliceAccessModifier", attributes.SliceAccessModifier.ToString());
            }

            if (attributes.IsSimpleAccessModifierDefined == true)
            {
                xmlWriter.WriteAttributeString("SimpleAccessModifier", SimpleAccessMapper(attributes.SimpleAccessModifier));
            }

            if (attributes.IsAccessModifierDefined == true)
            {
                xmlWriter.WriteAttributeString("AccessModifier", attributes.DereferenceKind.ToString());
            }

            // The UId is written last, after all access modifier attributes.
            ExportUId(attributes, xmlWriter);
        }

        /// <summary>
        /// Converts the access modifier from its enum DOL type to string.
        /// </summary>
        /// <param name="simpleAccessModifier">the simple access modifier (as integer-flags), which will be converted</param>
        /// <returns>the simple access modifier as string (concatinated by comma for flags)</returns>
        private static string SimpleAccessMapper(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier)
        {
            StringBuilder simpleAccessModifierBuilder = new StringBuilder();
            // if peripherie flag is set
            if ((simpleAccessModifier & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.Peripherie) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.Peripherie)
            {
                simpleAccessModifierBuilder.Append(s_SimpleAccessModifierPeripherie);
            }
            // if quality flag is set
            if ((simpleAccessModifier & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.QualityInformation) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.QualityInformation)
            {
                if (simpleAccessModifierBuilder.Length > 0)
                {
                    simpleAccessModifierBuilder.Append(", ");
                }
                simpleAccessModifierBuilder.Append(s_SimpleAccessModifierQuality);
            }
            // With neither known flag set this returns an empty string, which is still written as
            // an attribute when the modifier is marked defined.
            return simpleAccessModifierBuilder.ToString();
        }

        /// <summary>
        /// Converts the <ref>SimpleAccessModifier</ref> tag to its <ref>SimpleAccessModifierEnum</ref> equivalent.
        /// </summary>
        /// <param name="simpleAccessModifierString">The value of the <ref>SimpleAccessModifier</ref> tag.</param>
        /// <param name="uId">The UId of the access which contains the specified simple access modifier (used only for the exception).</param>
        /// <returns>The Enum form of the specified access modifier.</returns>
        /// <exception cref="UserException"> is thrown in case the value of the access is not supported.
        /// </exception>
        private static Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier SimpleAccessMapper(string simpleAccessModifierString, string uId)
        {
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.None;

            // maybe there are multible definitions
            string[] splittedSimpleAccessModifier = simpleAccessModifierString.Split(',');

            foreach (string s in splittedSimpleAccessModifier)
            {
                string trimmedString = s.Trim();
                switch (trimmedString)
                {
                    // "None" resets the whole value rather than OR-ing, so in "Periphery, None"
                    // the later None clears Periphery, while "None, Periphery" yields Periphery.
                    case s_SimpleAccessModifierNone:
                        simpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.None;
                        break;

                    case s_SimpleAccessModifierPeripherie:
                        simpleAccessModifier |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.Peripherie;
                        break;

                    case s_SimpleAccessModifierQuality:
                        simpleAccessModifier |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.QualityInformation;
                        break;
                        
                    default:
                        // Any unknown part, including an empty one from a trailing comma, is
                        // reported through this helper with the owning UId.
                        OpnsStaticHelper2.ThrowWrongTypeException("SimpleAccessModifier", typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier).ToString(), trimmedString, uId);
                        break;
                }
            }

            return simpleAccessModifier;
        }

        private static DereferenceKindOPNS ToComponentAccessModifier(string ComponentAccessModifierStr, string uId)
        {
            DereferenceKindOPNS kind = DereferenceKindOPNS.None;

            // Enum.TryParse is case-sensitive here and also accepts numeric text, so "3" parses
            // even if no such named kind exists.
            if (!Enum.TryParse(ComponentAccessModifierStr, out kind))
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "AccessModifier", uId);
            }

            return kind;
        }

        /// <summary>
        /// Reads the attributes of a Component element: its UId, its Name (required and checked) and
        /// the optional SliceAccessModifier, SimpleAccessModifier and AccessModifier, each with the
        /// flag telling whether it was given. Errors after the UId name the component's own UId.
        /// </summary>
        internal static void Import(XmlReader xmlReader, string parentUId, ref bool outIsUIdDefined, ref int outUId, ref string outName,
            ref bool outIsAccessModifierDefined, ref DereferenceKindOPNS outAccessModifier,
            ref bool outIsSliceAccessModifierDefined, ref AccessModifier outSliceAccessModifier,
            ref bool outIsSimpleAccessModifierDefined, ref SimpleAccessModifier outSimpleAccessModifier)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            GeneralAttributesOpns.Import(xmlReader, parentUId, ref outIsUIdDefined, ref outUId);
            if (outIsUIdDefined)
            {
                parentUId = outUId.ToString();
            }

            outName = xmlReader.GetAttribute("Name");
            if (String.IsNullOrEmpty(outName))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", "Component", parentUId);
            }
            OpnsStaticHelper.CheckForName(outName, "Name", "Component", parentUId);

            string sliceAccessModifier = xmlReader.GetAttribute("SliceAccessModifier");
            if (!String.IsNullOrEmpty(sliceAccessModifier))
            {
                if (Enum.TryParse(sliceAccessModifier, out AccessModifier slice))
                {
                    outSliceAccessModifier = slice;
                    outIsSliceAccessModifierDefined = true;
                }
                else
                {
                    OpnsStaticHelper2.ThrowWrongTypeException("SliceAccessModifier", typeof(AccessModifier).ToString(), sliceAccessModifier, parentUId);
                }
            }

            string simpleAccessModifier = xmlReader.GetAttribute("SimpleAccessModifier");
            if (!String.IsNullOrEmpty(simpleAccessModifier))
            {
                outSimpleAccessModifier = SimpleAccessMapper(simpleAccessModifier, parentUId);
                outIsSimpleAccessModifierDefined = true;
            }

            string accessModifier = xmlReader.GetAttribute("AccessModifier");
            if (!String.IsNullOrEmpty(accessModifier))
            {
                outAccessModifier = ToComponentAccessModifier(accessModifier, parentUId);
                outIsAccessModifierDefined = true;
            }
        }

        /// <summary>
        /// Fills the attribute with ident data.
        /// </summary>
        /// <param name="identData">The ident data as input.</param>
        /// <returns>The attributes.</returns>
        internal static ComponentAttributesOpns Fill(IIdentDataEOM identData)
        {
            if (identData == null)
            {
                throw new ArgumentNullException("identData");
            }

            ComponentAttributesOpns attribute = new ComponentAttributesOpns();

            // The global variable is preferred; the local variable is used only when no global one
            // is set. Name is read without a null check, so one of the two must be present.
            INameDataEOM nameDataEOM = identData.GlobalVariable ?? identData.LocalVariable as INameDataEOM;
            attribute.Name = nameDataEOM.Name;

            // Both global and local variables can supply the slice access modifier, while the
            // simple access modifier below comes from the global variable only.
            IAccessModifierDataEOM accessModifiersData = identData.GlobalVariable ?? identData.LocalVariable as IAccessModifierDataEOM;
            if (accessModifiersData != null)
            {
                if (accessModifiersData.AccessModifier.HasValue)
                {
                    if (accessModifiersData.AccessModifier != 0)
                    {
                        // Only a non-zero modifier is kept and marked defined, so a zero value
                        // stays undefined and is not written by Export.
                        attribute.SliceAccessModifier = accessModifiersData.AccessModifier.Value;
                        attribute.IsSliceAccessModifierDefined = true;
                    }
                }
            }

            // The null-conditional makes this false when there is no global variable, so a local
            // variable never sets a simple access modifier.
            if (identData.GlobalVariable?.SimpleAccessModifier.HasValue == true)
            {
                if (identData.GlobalVariable.SimpleAccessModifier != 0)
                {
                    attribute.SimpleAccessModifier = identData.GlobalVariable.SimpleAccessModifier.Value;
                    attribute.IsSimpleAccessModifierDefined = true;
                }
            }

            return attribute;
        }

        /// <summary>
        /// Fills the attribute with symbol path data.
        /// </summary>
        /// <param name="accessObject">The symbol path data as input.</param>
        /// <returns>The attributes.</returns>
        internal static ComponentAttributesOpns Fill(ISymbolPathData accessObject)
        {
            if (accessObject == null)
            {
                throw new ArgumentNullException(nameof(accessObject));
            }

            ComponentAttributesOpns attribute = new ComponentAttributesOpns();

            attribute.Name = accessObject.Name;
            attribute.DereferenceKind = DereferenceKindOPNSMapper.GetDereferenceKindOPNS(accessObject);
            attribute.IsAccessModifierDefined = attribute.DereferenceKind != DereferenceKindOPNS.None;

            return attribute;
        }

        /// <summary>
        /// Imports the <ref>GeneralAttributesOpns</ref> from xml.
        /// </summary>
        /// <param name="xmlReader">The xml reader for the import.</param>
        /// <param name="parentUId">
        /// UId of the immediate superordinated container element. Used for exception string building
        /// </param>
        public override void Import(XmlReader xmlReader, string parentUId)
        {
            // Defaults are used for anything the XML does not contain; the slice modifier defaults
            // to PUBLIC but stays marked undefined.
            string name = String.Empty;
            bool isAccessModifierDefined = false;
            DereferenceKindOPNS componentAccessModifier = DereferenceKindOPNS.None;
            bool isSliceAccessModifierDefined = false;
            AccessModifier sliceAccessModifier = AccessModifier.PUBLIC;
            bool isSimpleAccessModifierDefined = false;
            SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None;
            bool isUIdDefined = false;
            int uId = 0;

            // Values are read into locals first and copied onto this instance only after the inner
            // import returns, so a throwing import leaves the object's state unchanged.
            Import(xmlReader, parentUId, ref isUIdDefined, ref uId, ref name, ref isAccessModifierDefined, ref componentAccessModifier, ref isSliceAccessModifierDefined, ref sliceAccessModifier, ref isSimpleAccessModifierDefined, ref simpleAccessModifier);

            this.IsUIdDefined = isUIdDefined;
            this.UId = uId;
            this.Name = name;
            this.IsAccessModifierDefined = isAccessModifierDefined;
            this.DereferenceKind = componentAccessModifier;
            this.IsSliceAccessModifierDefined = isSliceAccessModifierDefined;
            this.SliceAccessModifier = sliceAccessModifier;
            this.IsSimpleAccessModifierDefined = isSimpleAccessModifierDefined;
            this.SimpleAccessModifier = simpleAccessModifier;
        }

        /// <summary>
        /// Exports the object to xml.
        /// </summary>
        /// <param name="xmlWriter">The xmlWriter to which to export.</param>
        /// <param name="flags">Flags used to parametrize exports.</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            Export(xmlWriter, this);
        }

        /// <summary>
        /// Returns true if this instance is equal to the specified object.
        /// </summary>
        /// <param name="obj">The object to which to compare this instance.</param>
        /// <param name="isImport">
        /// Indicator whether the element is used for sending or to compare imported elements with expected ones.
        /// </param>
        /// <returns>
        /// True if the specified object is equal to this object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj, bool isImport)
        {
            // Objects of another type yield null here and compare as not equal.
            ComponentAttributesOpns otherComponentAttributes = obj as ComponentAttributesOpns;
            if (otherComponentAttributes == null)
            {
                return false;
            }

            // The defined flags and the values are both compared, so two instances with the same
            // value but different flags are not equal.
            return (
                    (this.IsAccessModifierDefined == otherComponentAttributes.IsAccessModifierDefined)
                    && (this.DereferenceKind == otherComponentAttributes.DereferenceKind)
                    && (this.IsSimpleAccessModifierDefined == otherComponentAttributes.IsSimpleAccessModifierDefined)
                    && (this.SimpleAccessModifier == otherComponentAttributes.SimpleAccessModifier)
                    && (this.IsSliceAccessModifierDefined == otherComponentAttributes.IsSliceAccessModifierDefined)
                    && (this.SliceAccessModifier == otherComponentAttributes.SliceAccessModifier)
                    && (this.UId == otherComponentAttributes.UId)
                    && (this.IsUIdDefined == otherComponentAttributes.IsUIdDefined)
                    && (this.Name == otherComponentAttributes.Name)
                   );
        }

        /// <summary>
        /// Returns true if this instance is equal to the specified object.
        /// </summary>
        /// <param name="other">The object to which to compare this instance.</param>
        /// <returns>True if the specified object is equal to this object; otherwise, false.</returns>
        public override bool Equals(object other)
        {
            return Equals(other, false);
        }

        /// <summary>
        /// Returns the hash code of this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class and ignores the fields compared in Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A deep copy of this instance.</returns>
        public override object Clone()
        {
            return new ComponentAttributesOpns(this);
        }
    }
    #endregion

    #region ComponentOpns

    /// <summary>
    /// Represents a component.
    /// </summary>
    public class ComponentOpns : StructuredOpnsClass
    {
        /// <summary>
        /// Gets/sets the attributes of the component.
        /// </summary>
        public ComponentAttributesOpns Attributes { get { return base.Attributes as ComponentAttributesOpns; } set { base.Attributes = value; } }

        /// <summary>
        /// Gets/sets the List of <ref name="ComponentOpns"/> objects.
        /// </summary>
        public AccessListOpns AccessList { get; set; }

        #region IL

        /// <summary>
        /// Creates the tagpath from component, used by the create Method of the superior object.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="createParams"></param>
        internal static void Create(
            ComponentOpns component,
            ISymbolPathDataEOM symbolPathDataEOM,
            CreateParameters createParams,
            ProgrammingLanguage language = ProgrammingLanguage.IL)
        {
            // first handle the special cases, in all other cases handle base class
            // this is necessary to get all values from the attributes set.
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }
            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }
            if (createParams.Dependency.CompileUnit == null)
            {
                throw new ArgumentException("createParams.Dependency.CompileUnit == null", "createParams");
            }
            if (symbolPathDataEOM == null)
            {
                throw new ArgumentNullException(nameof(symbolPathDataEOM));
            }

            // Attributes is read without a null check, so the component must have attributes set.
            string componentName = component.Attributes.Name;

            // An access list is passed on only when it exists and is marked defined; otherwise the
            // element is created without indexes.
            AccessListOpns accessList = (component.AccessList != null && component.AccessList.IsAccessListDefined) ? component.AccessList : null;
            AccessListOpns.CreateIndexedPathElement(accessList, symbolPathDataEOM, createParams, language, componentName, component.Attributes.DereferenceKind);
        }


        /// <summary>
        /// Creates the tagpath from component, used by the create Method of the superior object.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="createParams"></param>
        internal static IIdentDataEOM Create(
            ComponentOpns component,
            CreateParameters createParams)
        {
            // first handle the special cases, in all other cases handle base class
            // this is necessary to get all values from the attributes set.
            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }
            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }
            if (createParams.Dependency.FactoryForIdentData == null)
            {
                throw new ArgumentException("createParams.Dependency.FactoryForIdentData == null", "createParams");
            }
            IIdentDataEOM identData;
            // The global ident data is created from the simple and slice modifiers and the name; a
            // false result aborts the import with a user-facing error.
            if (!createParams.Dependency.FactoryForIdentData.TryCreateGlobalDataForImport(component.Attributes.SimpleAccessModifier, component.Attributes.SliceAccessModifier, component.Attributes.Name, out identData))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", string.Empty, createParams.ParentUid);
            }

            return identData;
        }
        #endregion

        /// <summary>
        /// Create ComponentOpns object which has data read from EOM model.
        /// </summary>
        /// <param name="identData"> EOM model.</param>
        internal static ComponentOpns Fill(IIdentDataEOM identData)
        {
            ComponentOpns componentOpns = new ComponentOpns();

            componentOpns.Attributes = ComponentAttributesOpns.Fill(identData);

            return componentOpns;
        }

        /// <summary>
        /// Trys to fill the object
        /// </summary>
        /// <param name="accessObject">The object to be filled</param>
        internal static ComponentOpns Fill(CreateDependency dependency, ISymbolPathData accessObject)
        {
            if (accessObject == null)
            {
                throw new ArgumentNullException(nameof(accessObject));
            }
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }

            ComponentOpns componentOpns = new ComponentOpns();

            componentOpns.Attributes = ComponentAttributesOpns.Fill(accessObject);
            componentOpns.AccessList = AccessListOpns.Fill(dependency, accessObject);

            return componentOpns;
        }

        public override string ToString()
        {
            // Formats as the name plus the indexes in brackets, for example "a[1, i]".
            StringBuilder result = new StringBuilder(Attributes.Name);

            if (AccessList != null && AccessList.IsAccessListDefined)
            {
                result.Append("[");
                for (int i = 0; i < AccessList.AccessList.Count; i++)
                {
                    AccessOpns access = AccessList.AccessList[i];
                    result.Append(access.ToString());
                    if (i < AccessList.AccessList.Count - 1)
                    {
                        result.Append(", ");
                    }
                }
                result.Append("]");
            }

            return result.ToString(); ;
        }

        #region contextdependent methods

        /// <summary>
        /// Strategy for picking the right import export context.
        /// </summary>
        private ICalculateInterface calculateStrategy = new OtherLanguageComponentLogicV15();

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ComponentOpns()
            : base()
        {
            // Clear gives every new instance non-null attributes, an empty access list and an
            // empty item list.
            Clear();
        }

        /// <summary>
        /// Constructor with xml import.
        /// </summary>
        /// <param name="strategy">Context strategy which is responsible for the import depending on the opns version.</param>
        /// <param name="xmlReader">Xml reader which is passed from the parent in case of import.</param>
        /// <param name="language">Block programming language.</param>
        /// <param name="parentUId">
        /// UId of the immediate superordinated container element. Used for exception string building
        /// </param>
        public ComponentOpns(ICalculateInterface strategy, XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.IL, string parentUId = "", object extraParams = null)
            : this()
        {
            calculateStrategy = strategy;

            // The strategy must be set before Import, because Import uses it and throws when it is
            // null.
            Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Constructor without xml import, strategy will be given later.
        /// </summary>
        /// <param name="strategy">Context strategy which is responsible for the import depending on the opns version.</param>
        public ComponentOpns(ICalculateInterface strategy)
            : this()
        {
            calculateStrategy = strategy;
        }

        #endregion

        /// <summary>
        /// Deep Copy Constructor.
        /// </summary>
        /// <param name="componentOpns">The instance to clone.</param>
        public ComponentOpns(ComponentOpns componentOpns)
        {
            if (componentOpns == null)
            {
                throw new ArgumentNullException("componentOpns");
            }
            Attributes = (ComponentAttributesOpns)componentOpns.Attributes?.Clone();
            AccessList = (AccessListOpns)componentOpns.AccessList?.Clone();
            StructuredItems = componentOpns.StructuredItems?.Select(item => (IOpnsClass)item.Clone()).ToList();
            Language = componentOpns.Language;
            // The strategy object is shared with the source, not copied.
            calculateStrategy = componentOpns.calculateStrategy;
        }

        /// <summary>
        /// Creates an instance of the <ref>ComponentOpns</ref> class with the specified attributes.
        /// </summary>
        /// <param name="attributes">The component's attributes.</param>
        /// <param name="language">The programming language of the component.</param>
        public ComponentOpns(ComponentAttributesOpns attributes, ProgrammingLanguage language)
            : this()
        {
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            this.Attributes = attributes;
            this.Language = language;
            // BRIVOBEX components need their own import and export logic; all other languages keep the
            // default strategy.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                this.calculateStrategy = new BRIVOBEXComponentLogic();
            }
        }

        public ComponentOpns(ComponentAttributesOpns attributes, List<IOpnsClass> structuredItems, ProgrammingLanguage language)
            : this(attributes, language)
        {
            this.StructuredItems = structuredItems;
        }
        /// <summary>
        /// Creates an instance of the <ref>ComponentOpns</ref> class with the specified attributes and access.
        /// </summary>
        /// <param name="attributes">The component's attributes.</param>
        /// <param name="accessOpns">The component's array access.</param>
        /// <param name="language">The programming language of the component.</param>
        public ComponentOpns(ComponentAttributesOpns attributes, AccessOpns accessOpns, ProgrammingLanguage language)
            : this(attributes, language)
        {
            // This relies on the default constructor having created AccessList through Clear.
            this.AccessList.AccessList = new List<AccessOpns>();
            this.AccessList.AccessList.Add(accessOpns);
        }

        public ComponentOpns(string componentName, int uId) : this()
        {
            // Components made from a name and UId are always BRIVOBEX.
            Language = ProgrammingLanguage.BRIVOBEX;
            Attributes = new ComponentAttributesOpns(componentName, uId);
        }

        /// <summary>
        /// Imports <ref name="ComponentOpns"/> from xml.
        /// </summary>
        /// <param name="xmlReader">The XmlReader used for import.</param>
        /// <param name="language">Programming language of the block.</param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.IL, string parentUId = "", object extraParams = null)
        {
            if (calculateStrategy == null)
            {
                throw new BlockLogicException("Component strategy is null");
            }
            // Language is set before delegating, so the strategy can read it from the component.
            Language = language;
            calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Exports the <ref name="ComponentOpns"/> to xml.
        /// </summary>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (calculateStrategy == null)
            {
                throw new BlockLogicException("Component strategy is null");
            }
            calculateStrategy.Export(this, xmlWriter, flags);
        }

        public override void Clear()
        {
            Attributes = new ComponentAttributesOpns();
            Language = ProgrammingLanguage.IL;
            AccessList = new AccessListOpns();

            StructuredItems = new List<IOpnsClass>();
        }

        /// <summary>
        /// Imports the BRIVOBEX component from xml.
        /// </summary>
        /// <param name="xmlReader">The xml reader for the import.</param>
        /// <returns>The name of the imported component.</returns>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, ref int compCount, string parentUId)
        {
            StringBuilder strBuilder = new StringBuilder();
            ImportBRIVOBEX(strBuilder, xmlReader, BRIVOBEXOpennessSupport, scope, ref compCount, parentUId);
            return strBuilder.ToString();
        }

        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, ref int compCount, string parentUId)
        {
            BRIVOBEXComponentLogic.ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, ref compCount, parentUId);
        }

        /// <summary>
        /// Fills  BRIVOBEX component from node.
        /// </summary>
        /// <param name="uidprovider">The provider of the UIds.</param>
        /// <param name="oNode">The access object.</param>
        /// <param name="componentName">The name of the component.</param>
        /// <returns>The exported component.</returns>
        internal static ComponentOpns Fill(Siemens.Welrator.PlcLanguages.BlockLogic.UIdProvider uidprovider, Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessNode oNode, string componentName)
        {
            Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessComponent oComponent = oNode as Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessComponent;
            DereferenceKindOPNS componentAccessModifier = oComponent.AccessModifier;
            // The component's UId is taken before those of the hash and quote attributes, so the
            // UIds follow the output order.
            ComponentOpns opnsComponent = new ComponentOpns(new ComponentAttributesOpns(componentName, uidprovider.GetUId()), ProgrammingLanguage.BRIVOBEX);
            opnsComponent.Attributes.DereferenceKind = componentAccessModifier;
            opnsComponent.Attributes.IsAccessModifierDefined = componentAccessModifier != DereferenceKindOPNS.None;

            BooleanAttributeOpns.FillHash(opnsComponent, oComponent.HasHash, uidprovider);
            BooleanAttributeOpns.FillQuote(opnsComponent, oComponent.HasQuotes, uidprovider);

            return opnsComponent;
        }

        internal static ComponentOpns FillArray(Siemens.Welrator.PlcLanguages.BlockLogic.UIdProvider uidprovider, Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessNode oNode, string componentName)
        {
            Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessComponent oComponent = oNode as Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessComponent;
            DereferenceKindOPNS componentAccessModifier = oComponent.AccessModifier;

            ComponentOpns opnsComponent = new ComponentOpns(new ComponentAttributesOpns(componentName, uidprovider.GetUId()), ProgrammingLanguage.BRIVOBEX);
            opnsComponent.Attributes.DereferenceKind = componentAccessModifier;
            opnsComponent.Attributes.IsAccessModifierDefined = componentAccessModifier != DereferenceKindOPNS.None;

            Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessComponent oComponentDummyo = (oNode as Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessComponent);
            BooleanAttributeOpns.FillHash(opnsComponent, oComponentDummyo.HasHash, uidprovider);
            BooleanAttributeOpns.FillQuote(opnsComponent, oComponentDummyo.HasQuotes, uidprovider);

            // Children are walked from first to last through NextSib, and each known node kind
            // becomes one structured item in source order.
            Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessNode array_node = oNode.FirstChild;
            if (array_node != null)
            {
                // This reassigns only the local parameter and does not affect the loop.
                oNode = oNode.LastChild;
            }
            while (array_node != null)
            {
                Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType nodeType = array_node.NodeType;
                switch (nodeType)
                {
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.LineComment:
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.LineCommentInserted:
                        {
                            LineCommentOpns lineComment = new LineCommentOpns(array_node, uidprovider, ProgrammingLanguage.BRIVOBEX, new BRIVOBEXLineCommentLogicV16());
                            opnsComponent.StructuredItems.Add(lineComment);
                            break;
                        }
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.CommentInserted:
                        {
                            CommentOpns comment = new CommentOpns(new CommentTOpns(array_node, uidprovider), ProgrammingLanguage.BRIVOBEX, new BRIVOBEXCommentLogicV16());
                            opnsComponent.StructuredItems.Add(comment);
                            break;
                        }
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.NewLine:
                        {
                            NewLineOpns newLine = new NewLineOpns(new NewLineAttributesOpns(uidprovider.GetUId(), array_node.NumLines));
                            opnsComponent.StructuredItems.Add(newLine);
                            break;
                        }
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.Blank:
                        {
                            BlankOpns blank = new BlankOpns(new BlankAttributesOpns(uidprovider.GetUId(), array_node.NumBlanks));
                            opnsComponent.StructuredItems.Add(blank);
                            break;
                        }
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.Constant:
                        {
                            Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessConstant oConst = (Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessConstant)array_node;
                            // Constant indexes take three UIds, for the access, the constant and
                            // its type, before the value's UId, in this order.
                            AccessOpns access = new AccessOpns(
                                    new AttributesOpns(true, uidprovider.GetUId(), oConst.ConstantData.Kind.ToString()),
                                    true,
                                    new ConstantOpns(
                                        new ConstantAttributesOpns(uidprovider.GetUId()),
                                        new ConstantTypeOpns(new ConstantTypeAttributesOpns(true, true, uidprovider.GetUId()), oConst.ConstantData.Type, ProgrammingLanguage.BRIVOBEX),
                                        new ConstantValueOpns(new ConstantValueAttributesOpns(false, false, uidprovider.GetUId()), array_node.Text, ProgrammingLanguage.BRIVOBEX),
                                        ProgrammingLanguage.BRIVOBEX,
                                        OpnsOperandScope.Undef),
                                    ProgrammingLanguage.BRIVOBEX);
                            opnsComponent.StructuredItems.Add(access);
                            break;
                        }
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.LocalVariable:
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.GlobalVariable:
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.CallInfo:
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.Instruction:                  
                        {
                            IIdentDataEOM identData = (array_node as Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessOperand)?.OperandData;
                            // Operand nodes without ident data are skipped and add no item.
                            if (identData != null)
                            {
                                AccessOpns access = AccessOpns.Fill(array_node, uidprovider);
                                opnsComponent.StructuredItems.Add(access);
                            }
                            break;
                        }
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.Token:
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.Operator:
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.Keyword:
                    case Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.Delimiter:
                        {
                            TokenOpns token = TokenOpns.Fill(array_node.Text, NumBlCrIndex.BrivobexFirstNumber, uidprovider.GetUId());
                            opnsComponent.StructuredItems.Add(token);
                            break;
                        }
                    // Other node kinds are ignored.
                    default:
                        break;
                }
                array_node = array_node.NextSib;
            }
            return opnsComponent;
        }


        /// <summary>
        /// Decides if two objects are equal.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <param name="isImport">
        /// Indicator whether the element is used for sending or to compare imported elements with expected ones.
        /// </param>
        /// <returns>Returns true if all values are equal.</returns>
        public override bool Equals(object obj, bool isImport)
        {
            // Objects of another type yield null here and compare as not equal.
            ComponentOpns otherComponent = obj as ComponentOpns;
            if (otherComponent == null)
            {
                return false;
            }

            // The base comparison is combined with the access list and attribute comparisons, so
            // all three must match.
            bool result = base.Equals(obj, isImport);

            result &= OpnsStaticHelper2.AreObjectsEquals(AccessList, otherComponent.AccessList)
                        && OpnsStaticHelper2.AreObjectsEquals(Attributes, otherComponent.Attributes);

            return result;
        }

        public override object Clone()
        {
            return new ComponentOpns(this);
        }
    }
    #endregion
}
