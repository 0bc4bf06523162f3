/*
 * Builds one in-memory family from an XML document whose root is FLDInternalFamily. ReadFamily
 * creates the family and hands it down a chain of ReadNode methods: the root supplies the family
 * name; GenericInterface fills the template variables and the parameter array; CodeGenerations
 * attaches fragment-to-method entries to those parameters; PlcArray builds a per-target parameter
 * override map. Each ReadNode method checks its element name and reads the attributes through a
 * matching ReadAttributesOf method, which returns the cursor to the element. It then consumes the
 * children up to and including the end tag, so the caller resumes on the next sibling. Any
 * unexpected element, attribute or enum value aborts the read with an exception. CodeGenerations
 * looks up parameters in the array held when it is reached, so the GenericInterface parameters
 * must come earlier in the document.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Family
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.Interfaces;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Reader for xml file used to store LibraryParameterInfos and Gates from
    /// Integrated Family Library/Part Library.
    /// </summary>
    internal class FamilyXmlReader : XmlReaderBase
    {
        /// <summary>
        /// Only wraps the given reader. Nothing is read until ReadFamily is called.
        /// </summary>
        public FamilyXmlReader(XmlReader xmlReader) : base(xmlReader)
        {
        }

        /// <summary>
        /// Expects the cursor on the root element. Children may appear in any order and may repeat,
        /// and a repeated GenericInterface or PlcArray replaces what the earlier one set on the
        /// family.
        /// </summary>
        private void ReadNodeFLDInternalFamilyElement(InternalFamily newInternalFamily)
        {
            if (string.CompareOrdinal(GetNodeName(), "FLDInternalFamily") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "FLDInternalFamily"));
            }

            ReadAttributesOfNodeFLDInternalFamilyElement(newInternalFamily);

            // A self-closing root yields a family holding only its attributes. The tag is consumed
            // so the reader ends past it.
            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
                return;
            }

            // The loop ends only when the cursor reaches the end tag. This depends on every child
            // handler consuming its whole element; a handler that did not advance would spin here
            // forever.
            ReadAndMoveToContent();
            while (NodeType != XmlNodeType.EndElement)
            {
                switch (GetNodeName())
                {
                    case "GenericInterface":
                        ReadNodeGenericInterface(newInternalFamily);
                        break;
                    case "CodeGenerations":
                        // The family's current parameter array is passed in, so code generations
                        // only see parameters read before this point.
                        ReadNodeCodeGenerations(newInternalFamily.LibraryParameterInfo);
                        break;
                    case "PlcArray":
                        ReadNodePlcArray(newInternalFamily);
                        break;
                    default:
                        throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Adds nothing to the family itself. Every CodeGeneration child writes into the
        /// CodeGeneration list of the matching entries in the passed array.
        /// </summary>
        private void ReadNodeCodeGenerations(IInternalFamilyLibraryParameterInfo[] libraryParameterInfos)
        {
            if (string.CompareOrdinal(GetNodeName(), "CodeGenerations") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "CodeGenerations"));
            }

            ReadAttributesOfCodeGenerations();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
                return;
            }

            ReadAndMoveToContent();
            while (NodeType != XmlNodeType.EndElement)
            {
                if (GetNodeName() == "CodeGeneration")
                {
                    ReadNodeCodeGeneration(libraryParameterInfos);
                }
                else
                {
                    throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// CodeGenerations takes no attributes, so the first one found is reported by name. When
        /// there is none, MoveToFirstAttribute has not moved the cursor, and the else branch only
        /// guards the position.
        /// </summary>
        private void ReadAttributesOfCodeGenerations()
        {
            if (this.MoveToFirstAttribute())
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", this.GetAttributeName()));
            }
            else if (this.NodeType == XmlNodeType.Attribute)
            {
                this.MoveToElement();
            }
        }

        /// <summary>
        /// All the data of a CodeGeneration is carried in its attributes. The loop throws on the
        /// first child, so only an empty element or one without children gets through.
        /// </summary>
        private void ReadNodeCodeGeneration(IInternalFamilyLibraryParameterInfo[] libraryParameterInfos)
        {
            if (string.CompareOrdinal(GetNodeName(), "CodeGeneration") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "CodeGeneration"));
            }

            ReadAttributesOfCodeGeneration(libraryParameterInfos);

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
                return;
            }

            ReadAndMoveToContent();
            while (NodeType != XmlNodeType.EndElement)
            {
                string foundElement = GetNodeName();
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Collects FragmentType, ParameterName and MethodName in any order. It then adds
        /// methodName under the key fragmentType.ToString() to every parameter whose Name equals
        /// ParameterName exactly. For a missing FragmentType the key becomes "UNDEF", and for a
        /// missing MethodName the value is null.
        /// </summary>
        private void ReadAttributesOfCodeGeneration(IInternalFamilyLibraryParameterInfo[] libraryParameterInfos)
        {

            if (this.MoveToFirstAttribute())
            {
                FragmentType fragmentType = FragmentType.UNDEF;
                string parameterName = null;
                string methodName = null;

                do
                {
                    string name = GetAttributeName();

                    switch (name)
                    {
                        case "FragmentType":
                            // Enum.TryParse here is case-sensitive and also accepts numeric
                            // strings. An undefined number still parses, and its ToString then
                            // becomes the key.
                            if (!Enum.TryParse(Value, out fragmentType))
                            {
                                throw new ElementSerializerException(string.Format("Unexpected fragment type: {0}", Value));
                            }
                            break;
                        case "ParameterName":
                            parameterName = Value;
                            break;
                        case "MethodName":
                            methodName = Value;
                            break;
                        default:
                            throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
                    }
                }
                while (MoveToNextAttribute());

                bool found = false;
                // All matching parameters are updated, so two parameters sharing one name both
                // receive the entry. A missing ParameterName compares as null and matches only
                // parameters whose Name is null.
                foreach (IInternalFamilyLibraryParameterInfo internalLibraryParameterInfo in libraryParameterInfos)
                {
                    if (string.Compare(((ILibraryParameterInfo)internalLibraryParameterInfo).Name, parameterName, System.StringComparison.Ordinal) == 0)
                    {
                        found = true;
                        // The list is created on first use through the concrete
                        // InternalFamilyLibraryParameterInfo type, so a parameter of another
                        // implementing type would fail the cast. SortedList.Add throws
                        // ArgumentException when the same fragment type is given twice for one
                        // parameter.
                        if (internalLibraryParameterInfo.CodeGeneration == null)
                        {
                            ((InternalFamilyLibraryParameterInfo)internalLibraryParameterInfo).CodeGeneration = new SortedList<string, string>();
                        }

                        internalLibraryParameterInfo.CodeGeneration.Add(fragmentType.ToString(), methodName);
                    }
                }

                // Only reached when the element has attributes. A CodeGeneration with no
                // attributes skips the lookup and raises no error.
                if (!found)
                {
                    throw new ElementSerializerException(string.Format("Parameter not found to assign code generation. Parameter name: {0}", parameterName));
                }
            }

            // Returns the cursor from the last attribute to the element, so the caller's
            // IsEmptyElement check refers to the element.
            if (this.NodeType == XmlNodeType.Attribute)
            {
                this.MoveToElement();
            }
        }

        /// <summary>
        /// Builds a map from target name to the parameter array given inside that Target. A
        /// self-closing PlcArray returns early and leaves any earlier override in place. A PlcArray
        /// with an end tag but no Target children sets the override to null.
        /// </summary>
        private void ReadNodePlcArray(InternalFamily newInternalFamily)
        {
            if (string.CompareOrdinal(GetNodeName(), "PlcArray") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "PlcArray"));
            }

            ReadAttributesOfNodePlcArray(newInternalFamily);

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
                return;
            }

            ReadAndMoveToContent();
            IDictionary<string, IInternalFamilyLibraryParameterInfo[]> plcTargetOverride = null;

            while (NodeType != XmlNodeType.EndElement)
            {
                if (GetNodeName() == "Target")
                {
                    if (plcTargetOverride == null)
                    {
                        plcTargetOverride = new Dictionary<string, IInternalFamilyLibraryParameterInfo[]>();
                    }
                    

                    string target;
                    IInternalFamilyLibraryParameterInfo[] libraryParameters;
                    ReadNodeTarget(newInternalFamily, out target, out libraryParameters);

                    // The target is null when the Target element had no Name attribute, and that
                    // is rejected here. libraryParameters may still be null when the Target held
                    // no Parameters child.
                    if (String.IsNullOrEmpty(target))
                    {
                        throw new ElementSerializerException(string.Format("Unexpected empty target attribute: {0}", GetNodeName()));
                    }
                    // Dictionary.Add throws when two Target elements resolve to the same name.
                    plcTargetOverride.Add(target, libraryParameters);
                }
                else
                {
                    throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }
            }

            // Replaces any map left by an earlier PlcArray element.
            newInternalFamily.LibraryParameterInfoTargetOverride = plcTargetOverride;
            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Both out values start as null, so a self-closing Target returns only its name. When
        /// several Parameters children appear, the last one wins.
        /// </summary>
        private void ReadNodeTarget(InternalFamily newInternalFamily, out string target, out IInternalFamilyLibraryParameterInfo[] libraryParameters)
        {
            target = null;
            libraryParameters = null;

            if (string.CompareOrdinal(GetNodeName(), "Target") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Target"));
            }

            ReadAttributesOfNodeTarget(newInternalFamily, out target);

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
                return;
            }

            ReadAndMoveToContent();
            while (NodeType != XmlNodeType.EndElement)
            {
                if (GetNodeName() == "Parameters")
                {
                    libraryParameters = ReadNodeParameters(newInternalFamily);
                }
                else
                {
                    throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Name must parse as a TargetType, and the stored key is the enum's ToString. This makes
        /// all keys use one spelling; for example, a numeric value that parses becomes the member
        /// name if one is defined.
        /// </summary>
        private void ReadAttributesOfNodeTarget(InternalFamily newInternalFamily, out string name)
        {
            name = null;
            if (this.MoveToFirstAttribute())
            {
                do
                {
                    if (GetAttributeName() == "Name")
                    {
                        TargetType targetType;
                        if (!Enum.TryParse<TargetType>(this.Value, out targetType))
                        {
                            throw new ElementSerializerException(String.Format("Unexpected target name: {0}", Value));
                        }

                        name = targetType.ToString();
                    }
                    else
                    {
                        throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
                    }
                } while (MoveToNextAttribute());
            }

            if (this.NodeType == XmlNodeType.Attribute)
            {
                this.MoveToElement();
            }
        }

        /// <summary>
        /// PlcArray accepts no attributes, and the first attribute found is reported.
        /// </summary>
        private void ReadAttributesOfNodePlcArray(InternalFamily newInternalFamily)
        {
            if (MoveToFirstAttribute())
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// TemplateVariables are read by the inherited ReadNodeTemplateVariables. Parameters become
        /// the family's main parameter array, the one that CodeGenerations later searches. A
        /// repeated child overwrites the earlier value.
        /// </summary>
        private void ReadNodeGenericInterface(InternalFamily newInternalFamily)
        {
            if (string.CompareOrdinal(GetNodeName(), "GenericInterface") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "GenericInterface"));
            }

            ReadAttributesOfNodeGenericInterface(newInternalFamily);
            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
                return;
            }

            this.ReadAndMoveToContent();
            while (NodeType != XmlNodeType.EndElement)
            {
                switch (GetNodeName())
                {
                    case "TemplateVariables":
                        newInternalFamily.TemplateVariables = ReadNodeTemplateVariables();
                        break;
                    case "Parameters":
                        newInternalFamily.LibraryParameterInfo = ReadNodeParameters(newInternalFamily);
                        break;
                    default:
                        throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Used both for the generic interface and for each Target override. A self-closing
        /// &lt;Parameters/&gt; returns null, while &lt;Parameters&gt;&lt;/Parameters&gt; returns an
        /// empty array, so callers see two different "empty" results.
        /// </summary>
        private IInternalFamilyLibraryParameterInfo[] ReadNodeParameters(InternalFamily newInternalFamily)
        {
            IInternalFamilyLibraryParameterInfo[] libraryParameterInfos = null;

            if (string.CompareOrdinal(GetNodeName(), "Parameters") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Parameters"));
            }

            ReadAttributesOfNodeParameters();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
            }
            else
            {
                ReadAndMoveToContent();
                IList<IInternalFamilyLibraryParameterInfo> iFamLibParameterInfoList = new List<IInternalFamilyLibraryParameterInfo>();

                while (NodeType != XmlNodeType.EndElement)
                {
                    if (GetNodeName() == "Parameter")
                    {
                        // The parameters keep their document order.
                        iFamLibParameterInfoList.Add(ReadNodeParameter(newInternalFamily));
                    }
                    else
                    {
                        throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                    }
                }
                libraryParameterInfos = iFamLibParameterInfoList.ToArray();
                ReadEndElementAndMoveToContent();
            }

            return libraryParameterInfos;
        }

        /// <summary>
        /// Each Parameter gets a fresh info object filled only from its attributes. Any child
        /// element throws.
        /// </summary>
        private IInternalFamilyLibraryParameterInfo ReadNodeParameter(InternalFamily newInternalFamily)
        {
            var newLibraryParameterInfo = new InternalFamilyLibraryParameterInfo();

            if (string.CompareOrdinal(GetNodeName(), "Parameter") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Parameter"));
            }

            ReadAttributesOfNodeParameter(newLibraryParameterInfo, newInternalFamily);
            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
            }
            else
            {
                this.ReadAndMoveToContent();
                while (this.NodeType != XmlNodeType.EndElement)
                {
                    string foundElement = GetNodeName();
                    throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }

                ReadEndElementAndMoveToContent();
            }

            return newLibraryParameterInfo;
        }

        /// <summary>
        /// Maps each attribute onto the info. Cardinality is checked with TryParse and stored as
        /// its enum name. Flags, Section and PinDirection use Enum.Parse, so an unknown value
        /// throws ArgumentException rather than ElementSerializerException. XRefAccessKind is
        /// parsed ignoring case.
        /// </summary>
        private void ReadAttributesOfNodeParameter(InternalFamilyLibraryParameterInfo newLibraryParameterInfo, InternalFamily newInternalFamily)
        {
            if (this.MoveToFirstAttribute())
            {
                string templateType = null;
                string type = null;
                do
                {
                    string attributeName = GetAttributeName();
                    switch (attributeName)
                    {
                        case "Cardinality":
                            Cardinality cardinality;
                            if (!Enum.TryParse(Value, out cardinality))
                            {
                                throw new ElementSerializerException(string.Format("Unexpected cardinality name: {0}", Value));
                            }
                            newLibraryParameterInfo.Cardinality = cardinality.ToString();
                            break;
                        case "Comment":
                            newLibraryParameterInfo.Comment = Value;
                            break;
                        case "Flags":
                            newLibraryParameterInfo.InterfaceFlags = (InterfaceFlags)Enum.Parse(typeof(InterfaceFlags), Value);
                            break;
                        case "Name":
                            newLibraryParameterInfo.Name = Value;
                            break;
                        case "Section":
                            newLibraryParameterInfo.Section = (Section)Enum.Parse(typeof(Section), Value);
                            break;
                        case "PinDirection":
                            newLibraryParameterInfo.PinDirection = (PinDirection)Enum.Parse(typeof(PinDirection), Value);
                            break;
                        case "TemplateCardinality":
                            newLibraryParameterInfo.TemplateReferenceCardinality = Value;
                            break;
                        case "TemplateType":
                            templateType = Value;
                            break;
                        case "Type":
                            type = Value;
                            break;
                        case "XRefAccessKind":
                            newLibraryParameterInfo.AccessKind = (CrossRefAccessKind)Enum.Parse(typeof(CrossRefAccessKind), Value, true);
                            break;
                        default:
                            throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
                    }
                }
                while (this.MoveToNextAttribute());

                // Checked after the loop because attributes come in any order. The message uses
                // the name read so far and the family name set earlier from the root, and either
                // may be null.
                if (templateType != null && type != null)
                {
                    throw new ElementSerializerException(
                        string.Format(
                                "TemplateType and Type can not be set at the same time for a parameter. Parameter name: {0}, Family name: {1}", 
                                newLibraryParameterInfo.Name, 
                                newInternalFamily.FamilyName));
                }

                // A template type is kept as raw text, while a concrete type is resolved to a
                // software type. If neither is given, both stay unset.
                if (templateType != null)
                {
                    newLibraryParameterInfo.TemplateReferenceType = templateType;
                }
                else if (type != null)
                {
                    newLibraryParameterInfo.Type = GetOperandSoftwareType(type);
                }
            }

            if (this.NodeType == XmlNodeType.Attribute)
            {
                this.MoveToElement();
            }
        }

        /// <summary>
        /// Parses the type text into a TypeClass. When parsing fails, it throws with every
        /// TypeClass name listed one per line so the valid values can be seen. Otherwise it
        /// converts the parsed class with TypeSystemUtilities.
        /// </summary>
        private static ISplSwType GetOperandSoftwareType(string type)
        {
            TypeClass? typeClass = OperandTypeParser.ParseOperandType(type);
            if (!typeClass.HasValue)
            {
                StringBuilder foundTypes = new StringBuilder();
                foreach (string entry in Enum.GetNames(typeof(TypeClass)))
                {
                    foundTypes.AppendLine(entry);
                }
                throw new ElementSerializerException(string.Format("Unhandled type value: '{0}'\r\nExptected types:\r\n{1}", type, foundTypes.ToString()));
            }

            return TypeSystemUtilities.ToOperandSoftwareType(typeClass.Value, false);
        }

        /// <summary>
        /// Parameters accepts no attributes. As in ReadAttributesOfCodeGenerations, the else branch
        /// only restores the cursor.
        /// </summary>
        private void ReadAttributesOfNodeParameters()
        {
            if (this.MoveToFirstAttribute())
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }
            else if (this.NodeType == XmlNodeType.Attribute)
            {
                this.MoveToElement();
            }
        }

        private void ReadAttributesOfNodeGenericInterface(InternalFamily newInternalFamily)
        {
            if (MoveToFirstAttribute())
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Version is accepted and discarded, an attribute named exactly xmlns is skipped, and Name
        /// becomes the family name. Any other attribute throws an ElementSerializerException
        /// without a message.
        /// </summary>
        private void ReadAttributesOfNodeFLDInternalFamilyElement(InternalFamily newInternalFamily)
        {
            if (MoveToFirstAttribute())
            {
                do
                {
                    string name = GetAttributeName();
                    switch (name)
                    {
                        case "Version":
                            break;
                        case "xmlns":
                            //ignore the xmlns attributes.
                            break;
                        case "Name":
                            string familyName = Value;
                            newInternalFamily.FamilyName = familyName;
                            break;
                        default:
                            throw new ElementSerializerException();
                    }
                }
                while (MoveToNextAttribute());
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Returns null when the reader is already at end of file. Otherwise MoveToContent skips
        /// the declaration, comments and whitespace up to the root element. Any parse failure
        /// propagates, and no partly filled family is returned.
        /// </summary>
        public IFLDInternalFamily ReadFamily()
        {
            IFLDInternalFamily iInternalFamily = null;
            if (!this.EOF)
            {
                iInternalFamily = new InternalFamily();
                this.MoveToContent();
                ReadNodeFLDInternalFamilyElement((InternalFamily)iInternalFamily);
            }
            return iInternalFamily;
        }
    }
}
