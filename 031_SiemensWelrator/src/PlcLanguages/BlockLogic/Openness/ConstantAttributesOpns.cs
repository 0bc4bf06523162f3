using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Compiler;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Automation.Opns.Mapper;
using Siemens.Automation.Opns.SkillService;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Opns.State;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Opns.TagTable;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Internal.BlockLogicInternal.ConstantModelInternal;
using Siemens.Welrator.Lang.Platform.Opns;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Openness attribute class of <see cref="ConstantOpns"/>.
    /// </summary>
    public class ConstantAttributesOpns : IOpnsAttribute, ICloneable
    {
        #region Constructors

        /// <summary>
        /// Written as the Scope attribute for a symbol that refers to a local variable.
        /// </summary>
        private const string c_LocalScope = "local";

        /// <summary>
        /// Written as the Scope attribute for a symbol that refers to a global variable.
        /// </summary>
        private const string c_GlobalScope = "global";

        /// <summary>
        /// This contructor will set the <see cref="IsUIdDefined"/> to true.
        /// Inorder to protect reuse of a same Unique Identifier which can lead to pointing to a wrong element
        /// inside the DownstreamObject.
        /// </summary>
        /// <param name="uId">
        /// Value of the Unique Identifier of the <see cref="ConstantOpns"/>.
        /// </param>
        public ConstantAttributesOpns(int uId)
            : this()
        {
            // Marking the UId as defined means this id is used as given instead of a new one being
            // generated.
            UId = uId;
            IsUIdDefined = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantAttributesOpns"/> class.
        /// </summary>
        public ConstantAttributesOpns()
        {
            // An empty name makes IsNameDefined false, so Export writes no Name or Scope until a
            // name is assigned.
            this.Name = string.Empty;
            this.WriteConstantTypeAsNode = false;
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="name">
        /// The name of the constant 
        /// </param>
        public ConstantAttributesOpns(string name): this (name, false)
        {
        }

        /// <summary>
        /// This contructor will set the <see cref="IsUIdDefined"/> to true.
        /// Inorder to protect reuse of a same Unique Identifier which can lead to pointing to a wrong element
        /// inside the DownstreamObject.
        /// </summary>
        /// <param name="name">
        /// The name of the constant
        /// </param>
        /// <param name="uId">
        /// Value of the Unique Identifier of the <see cref="ConstantOpns"/>.
        /// </param>
        public ConstantAttributesOpns(string name, int uId)
            : this(name, false)
        {
            UId = uId;
            IsUIdDefined = true;
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="name">
        /// The name of the constant
        /// </param>
        /// <param name="writeConstantTypeAsNode">
        /// false: writes the actual type of the constant as attribute (e.g. TypeName), true writes it as node (e.g. &lt;TypeName Name="...").
        /// </param>
        internal ConstantAttributesOpns(string name, bool writeConstantTypeAsNode)
        {
            // The name is stored without any check. Passing null leaves IsNameDefined false.
            this.Name = name;
            this.WriteConstantTypeAsNode = writeConstantTypeAsNode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantAttributesOpns"/> class.
        /// </summary>
        /// <param name="opns">The <see cref="ConstantAttributesOpns"/> to clone.</param>
        public ConstantAttributesOpns(ConstantAttributesOpns opns)
        {
            if (opns == null)
            {
                throw new System.ArgumentNullException("opns");
            }

            // The UId and its IsUIdDefined flag are copied together, so a copy keeps whether its
            // id was given or still has to be generated.
            this.Name = opns.Name;
            this.Scope = opns.Scope;
            this.WriteConstantTypeAsNode = opns.WriteConstantTypeAsNode;
            this.UId = opns.UId;
            this.IsUIdDefined = opns.IsUIdDefined;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or Sets a value indicating whether the UId was specified either by Api / Xml or whether it needs to be generated.
        /// </summary>
        public bool IsUIdDefined
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the UId for this constant.
        /// </summary>
        public int UId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or Sets the Name attribute.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the Name attribute is set.
        /// </summary>
        public Boolean IsNameDefined
        {
            // Both null and empty count as undefined. A whitespace-only name counts as defined and
            // would be exported.
            get { return !string.IsNullOrEmpty(this.Name); }
        }

        /// <summary>
        /// false: writes the actual type of the constant as attribute (e.g. TypeName), true writes it as node (e.g. &lt;TypeName Name="...").
        /// </summary>
        public bool WriteConstantTypeAsNode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the scope of the constant. User defined Symbols have a scope.
        /// </summary>
        public string Scope
        {
            get;
            set;
        }

        #endregion

        #region IOpnsAttribute Members

        /// <summary>
        /// Does the manual import of the constant specific attributes .
        /// </summary>
        /// <param name="xmlReader">
        /// The XmlReader containing the descripton of the contact using the block.
        /// </param>
        /// <param name="parentUId">
        /// Contains the Uid value of the escaping Element
        /// </param> 
        void IOpnsAttribute.Import(XmlReader xmlReader, string parentUId)
        {
            ConstantAttributesOpns imported = ConstantAttributesOpns.Import(xmlReader, parentUId);
            this.Name = imported.Name;
            this.Scope = imported.Scope;
            this.UId = imported.UId;
            this.IsUIdDefined = imported.IsUIdDefined;
        }

        /// <summary>
        /// Does the manual export of the constant specific attributes .
        /// </summary>
        /// <param name="xmlWriter">
        /// the XmlWriter containing the descripton of the contact using the block.
        /// </param>
        /// <param name="flags">
        /// These flags describe the desired export, it can be on IDE level or for Openness.
        /// </param>
        void IOpnsAttribute.Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            ConstantAttributesOpns.Export(xmlWriter, this);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reads the xml structure which descripes the logical constant and creates an equal <see cref="ConstantAttributesOpns"/> object.
        /// </summary>
        /// <param name="xmlReader">the <see cref="XmlReader"/>.</param>
        /// <param name="parentUid">The Uid of the parent.</param>
        /// <returns> The constant attributes.</returns>
        public static ConstantAttributesOpns Import(XmlReader xmlReader, string parentUid)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            // Starting from the parameterless constructor leaves WriteConstantTypeAsNode false and
            // IsUIdDefined false, unless the XML carries a UId.
            ConstantAttributesOpns TypeAttributes = new ConstantAttributesOpns ();

            bool uIdExists = false;
            int uId = 0;

            GeneralAttributesOpns.Import(xmlReader, parentUid, ref uIdExists, ref uId);
            if (uIdExists)
            {
                TypeAttributes.IsUIdDefined = true;
                TypeAttributes.UId = uId;
                // Once the element carries its own UId, that value replaces parentUid, so the name
                // check below is given this constant's own id rather than the enclosing element's
                // id.
                parentUid = uId.ToString();
            }
            TypeAttributes.Name = xmlReader.GetAttribute("Name");

            // GetAttribute returns null when the Name attribute is absent. Turning that into an
            // empty string means the name check and later comparisons of Name get a string, never
            // null.
            if (TypeAttributes.Name == null)
            {
                TypeAttributes.Name = string.Empty;
            }

            OpnsStaticHelper.CheckForName(TypeAttributes.Name,
                "Name",
                "Constant",
                parentUid);

            // Scope is read as-is and stays null when the attribute is absent. It is not checked
            // here.
            TypeAttributes.Scope = xmlReader.GetAttribute("Scope");

            return TypeAttributes;
        }

        /// <summary>
        /// Reads out all attributes from the <see cref="IIdentDataEOM"/> which are necessary to recreate the Constant inside the Openness Layer.
        /// </summary>
        /// <param name="constant">The <see cref="IIdentDataEOM"/>.</param>
        /// <returns>The <see cref="ConstantAttributesOpns"/>.</returns>
        internal static ConstantAttributesOpns Fill(IIdentDataEOM constant)
        {
            if (constant == null)
            {
                throw new System.ArgumentNullException("constant");
            }

            if (constant.Constant == null)
            {
                throw new System.ArgumentException("constant.Constant == null", "constant");
            }

            //Get the Openness Business logic from the DOL-Constant and initialise its Attributes.
            IConstantDataEOM constantBusinessLogic = constant.Constant;
            ConstantAttributesOpns attributes = new ConstantAttributesOpns();
            // Kinds without a case here leave Name empty and Scope null, so only the UId is
            // exported for them.
            switch (constantBusinessLogic.Kind)
            {
                case ConstantKindEOM.Symbol:
                    {
                        // A name that is null, empty or only whitespace is ignored, so Name stays
                        // empty. Export then writes neither Name nor Scope for this constant.
                        if (!string.IsNullOrWhiteSpace(constantBusinessLogic.SimaticStorageName))
                        {
                            attributes.Name = constantBusinessLogic.SimaticStorageName;
                        }

                        // The local variable is checked first, so if both storages were present
                        // the scope would be local. With neither, Scope stays null and no Scope
                        // attribute is exported.
                        if (constantBusinessLogic.SimaticStorage?.LocalVariable != null)
                        {
                            attributes.Scope = c_LocalScope;
                        }
                        else if (constantBusinessLogic.SimaticStorage?.GlobalVariable != null)
                        {
                            attributes.Scope = c_GlobalScope;
                        }

                        break;
                    }

                case ConstantKindEOM.TypeReference:
                    {
                        // Quotes are stripped from a type reference only when a block is set and
                        // its environment is Opns or Welrator; for example, a symbol "MyType" with
                        // quotes becomes MyType. With no block, or in any other environment, the
                        // symbol is kept exactly as stored.
                        if (GeneralOpns.Block != null &&
                            (((IBusinessLogicObject)GeneralOpns.Block).CoreObject.Context.EnvironmentType ==
                                EnvironmentType.Opns ||
                                ((IBusinessLogicObject)GeneralOpns.Block).CoreObject.Context.EnvironmentType == EnvironmentType.Welrator))
                        {
                            // Every double quote in the symbol is removed, not only leading and
                            // trailing ones.
                            attributes.Name = constantBusinessLogic.Symbol.Replace("\"", "");
                        }
                        else
                        {
                            attributes.Name = constantBusinessLogic.Symbol;
                        }
                    }

                    break;

                case ConstantKindEOM.Block:
                    {
                        attributes.Name = constantBusinessLogic.Symbol;
                        break;
                    }

                case ConstantKindEOM.Instance:
                    {
                        attributes.Name = constantBusinessLogic.Symbol;
                        break;
                    }

            }

            return attributes;
        }

        /// <summary>
        /// Writes out the constant specific attributes of Openness.
        /// </summary>
        /// <param name="xmlWriter">The <see cref="XmlWriter"/>.</param>
        /// <param name="attributes">The <see cref="ConstantAttributesOpns"/>.</param>
        public static void Export(XmlWriter xmlWriter, ConstantAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (attributes == null)
            {
                throw new System.ArgumentNullException("attributes");
            }

            // export a constant
            if (attributes.IsNameDefined)
            {
                xmlWriter.WriteAttributeString(
                    "Name",
                    attributes.Name);
                if (!string.IsNullOrEmpty(attributes.Scope))
                {
                    xmlWriter.WriteAttributeString(
                        "Scope",
                        attributes.Scope);
                }
            }

            // The UId is handled after Name and Scope and does not depend on whether a name was
            // written.
            GeneralAttributesOpns.ExportUId(attributes, xmlWriter);
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Checks overall equality of this instance with <paramref name="other"/>.
        /// </summary>
        /// <param name="other">The <see cref="ConstantAttributesOpns"/> to compare.</param>
        /// <param name="isImport">Indicates whether the comparison is done during import.</param>
        /// <returns>Returns a value indicating whether the instances are equal or not.</returns>
        public virtual bool Equals(object other, bool isImport)
        {
            if (other == null || !(other is ConstantAttributesOpns))
            {
                return false;
            }
            // Only Name and WriteConstantTypeAsNode take part in equality. Two instances that
            // differ only in UId, IsUIdDefined or Scope compare as equal.
            bool res = string.Equals(this.Name, ((ConstantAttributesOpns)other).Name);
            res = res && this.WriteConstantTypeAsNode.Equals(((ConstantAttributesOpns)other).WriteConstantTypeAsNode);
            return res;

        }

        /// <summary>
        /// Checks overall equality of this instance with <paramref name="other"/>.
        /// </summary>
        /// <param name="other">The <see cref="ConstantAttributesOpns"/> to compare.</param>
        /// <returns>Returns a value indicating whether the instances are equal or not.</returns>
        public override bool Equals(object other)
        {
            return Equals(other, false);
        }

        /// <summary>
        /// Gets the hash code of this instance, appropriate for use in hashing algorithms and data structures.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return (this.Name ?? string.Empty).GetHashCode() ^ this.WriteConstantTypeAsNode.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Performs a deep copy of the <see cref="ConstantAttributesOpns"/>.
        /// </summary>
        /// <returns>
        /// A deep copy of <see cref="ConstantAttributesOpns"/>.
        /// </returns>
        public virtual object Clone()
        {
            // Clone goes through the copy constructor, so it copies exactly the members that
            // constructor copies.
            return new ConstantAttributesOpns(this);
        }
    }
}
