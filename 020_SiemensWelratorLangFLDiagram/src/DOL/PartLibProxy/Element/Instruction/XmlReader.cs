/*
 * Deserializes one FBD instruction from the XML that the instruction writer produces: a
 * PartElement node with Name, TypeGuid, Version and VerisonGuid attributes, optionally containing
 * a GenericInterface with TemplateVariables and Parameters children, where Parameters holds
 * Parameter elements. ReadInstruction creates an empty InstructionEmulation and hands it down a
 * chain of ReadNode methods, one per element, that fill it in place. Each ReadNode method checks
 * its element name, reads attributes through a matching ReadAttributesOf method, consumes children
 * up to the end tag and steps past it, so the caller's loop resumes at the next sibling. An
 * unknown element or attribute raises ElementSerializerException instead of being skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Instruction
{
    internal class XmlReader : XmlReaderBase
    {
        #region constructors

        public XmlReader(System.Xml.XmlReader xmlReader)
            : base(xmlReader)
        {
        }

        #endregion constructors

        #region private methods

        // PartElement
        private void ReadNodePartElement(InstructionEmulation newInstruction)
        {
            // The reader must sit on the PartElement start tag; any other node aborts the read.
            if (string.CompareOrdinal(GetNodeName(), "PartElement") == 0)
            {
                ReadAttributesOfNodePartElement(newInstruction);

                // An empty element has no end tag, so one read moves past it; otherwise the first
                // read enters the content and the end tag is consumed after the children.
                if (IsEmptyElement)
                {
                    ReadAndMoveToContent();
                }
                else
                {
                    ReadAndMoveToContent();

                    // Each child reader has to leave the reader past its own end tag, otherwise
                    // this loop would revisit the same node forever.
                    while (NodeType != XmlNodeType.EndElement)
                    {
                        // GenericInterface
                        if (GetNodeName() == "GenericInterface")
                        {
                            ReadNodeGenericInterface(newInstruction);
                        }
                        else
                        {
                            throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                        }
                    }

                    // Consumes the PartElement end tag and leaves the reader on whatever content
                    // follows.
                    ReadEndElementAndMoveToContent();
                }
            }
            else
            {
                throw new ElementSerializerException(string.Format("Node type {0} exptected.", "PartElement"));
            }
        }

        private void ReadAttributesOfNodePartElement(InstructionEmulation newInstruction)
        {
            // Attributes are applied in document order. Name sets both Name and DisplayString, the
            // GUIDs are parsed with the Guid string constructor, which throws on malformed text,
            // and Version is accepted but not stored.
            if (MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = GetAttributeName();

                    switch (attributeName)
                    {
                        case "Name":
                        {
                            string name = Value;
                            newInstruction.Name = newInstruction.DisplayString = name;
                            break;
                        }
                        case "TypeGuid":
                        {
                            string typeGuidStr = Value;
                            newInstruction.LibraryObjectId = new Guid(typeGuidStr);
                            break;
                        }
                        case "Version":
                        {
                            break;
                        }
                        case "VerisonGuid":
                        {
                            string versionGuidStr = Value;
                            newInstruction.VersionId = new Guid(versionGuidStr);
                            break;
                        }
                        default:
                        {
                            // Any attribute not listed above is rejected, with no message.
                            throw new ElementSerializerException();
                        }
                    }
                }
                while (MoveToNextAttribute());
            }

            // Returns from the last attribute to the element node, so that IsEmptyElement and the
            // following reads refer to the element itself.
            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        // GenericInterface
        private void ReadNodeGenericInterface(InstructionEmulation newInstruction)
        {
            if (string.CompareOrdinal(GetNodeName(), "GenericInterface") == 0)
            {
                ReadAttributesOfNodeGenericInterface(newInstruction);

                if (IsEmptyElement)
                {
                    ReadAndMoveToContent();
                }
                else
                {
                    ReadAndMoveToContent();

                    // The two children may come in either order; TemplateVariables is parsed by an
                    // inherited reader, and its result replaces the instruction's template
                    // parameter list.
                    while (NodeType != XmlNodeType.EndElement)
                    {
                        switch (GetNodeName())
                        {
                            // TemplateVariables
                            case "TemplateVariables":
                                newInstruction.TemplateParameterInfo = ReadNodeTemplateVariables();
                                break;

                            // Parameters
                            case "Parameters":
                                ReadNodeParameters(newInstruction);
                                break;

                            default:
                                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                        }
                    }

                    ReadEndElementAndMoveToContent();
                }
            }
            else
            {
                throw new ElementSerializerException(string.Format("Node type {0} exptected.", "PartElement"));
            }
        }

        private void ReadAttributesOfNodeGenericInterface(InstructionEmulation newInstruction)
        {
            // GenericInterface carries no attributes; finding even one is an error.
            if (MoveToFirstAttribute())
            {
                throw new ElementSerializerException(string.Format("Unexptected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        // Parameters
        private void ReadNodeParameters(InstructionEmulation newInstruction)
        {
            if (string.CompareOrdinal(GetNodeName(), "Parameters") == 0)
            {
                ReadAttributesOfNodeParameters(newInstruction);

                if (IsEmptyElement)
                {
                    ReadAndMoveToContent();
                }
                else
                {
                    ReadAndMoveToContent();
                    // Parameters are collected first and stored as an array only once the end tag
                    // is reached, so an empty Parameters element leaves the instruction's list
                    // untouched, and that list then reads back as an empty array.
                    IList<ILibraryParameterInfo> newParameters = new List<ILibraryParameterInfo>();

                    while (NodeType != XmlNodeType.EndElement)
                    {
                        // Parameter
                        if (GetNodeName() == "Parameter")
                        {
                            newParameters.Add(ReadNodeParameter());
                        }
                        else
                        {
                            throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                        }
                    }

                    newInstruction.LibraryParameterInfo = newParameters.ToArray();
                    ReadEndElementAndMoveToContent();
                }
            }
            else
            {
                throw new ElementSerializerException(string.Format("Node type {0} exptected.", "PartElement"));
            }
        }

        private void ReadAttributesOfNodeParameters(InstructionEmulation newInstruction)
        {
            // Like GenericInterface, Parameters may not carry attributes.
            if (MoveToFirstAttribute())
            {
                throw new ElementSerializerException(string.Format("Unexptected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        // Parameter
        private ILibraryParameterInfo ReadNodeParameter()
        {
            // The object is created before the name check, so a Parameter without attributes
            // yields an instance whose properties were never set.
            FLDLibraryParameterInfo newLibraryParameterInfo = new FLDLibraryParameterInfo();

            if (string.CompareOrdinal(GetNodeName(), "Parameter") == 0)
            {
                ReadAttributesOfNodeParameter(newLibraryParameterInfo);

                if (IsEmptyElement)
                {
                    ReadAndMoveToContent();
                }
                else
                {
                    ReadAndMoveToContent();

                    // No child elements are defined for Parameter, so any child element raises an
                    // exception.
                    while (NodeType != XmlNodeType.EndElement)
                    {
                        switch (GetNodeName())
                        {
                            default:
                                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                        }
                    }

                    ReadEndElementAndMoveToContent();
                }
            }
            else
            {
                throw new ElementSerializerException(string.Format("Node type {0} exptected.", "PartElement"));
            }

            return newLibraryParameterInfo;
        }

        private void ReadAttributesOfNodeParameter(FLDLibraryParameterInfo newLibraryParameterInfo)
        {
            if (MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = GetAttributeName();

                    switch (attributeName)
                    {
                        // Comment
                        case "Comment":
                        {
                            string comment = Value;
                            newLibraryParameterInfo.Comment = comment;
                            break;
                        }

                        // Flags
                        case "Flags":
                        {
                            string flags = Value;
                            // Enum.Parse accepts a single member name, a comma-separated list of
                            // names for combined flags, or a numeric string, and it compares names
                            // case-sensitively; any other text throws.
                            newLibraryParameterInfo.InterfaceFlags = (InterfaceFlags)Enum.Parse(typeof(InterfaceFlags), flags);
                            break;
                        }

                        // Name
                        case "Name":
                        {
                            string name = Value;
                            newLibraryParameterInfo.Name = name;
                            break;
                        }

                        // Section
                        case "Section":
                        {
                            string section = Value;
                            // Parsed the same way, so the text must name a Section member exactly.
                            newLibraryParameterInfo.Section = (Section)Enum.Parse(typeof(Section), section);
                            break;
                        }

                        // TemplateCardinality
                        case "TemplateCardinality":
                        {
                            // Cardinality and template type are kept as raw strings, unlike
                            // Section and Flags.
                            string templateCardinality = Value;
                            newLibraryParameterInfo.TemplateReferenceCardinality = templateCardinality;
                            break;
                        }

                        // TemplateOperation
                        case "TemplateOperation":
                        {
                            string templateOperation = Value;
                            newLibraryParameterInfo.TemplateReferenceOperation = templateOperation;
                            break;
                        }

                        // TemplateType
                        case "TemplateType":
                        {
                            string templateType = Value;
                            newLibraryParameterInfo.TemplateReferenceType = templateType;
                            break;
                        }


                        // Type
                        case "Type":
                        {
                            string type = Value;
                            // The type text goes through the operand type parser, and the parsed
                            // Value is converted to the software type stored on the parameter, so
                            // the stored Type is not the original text.
                            newLibraryParameterInfo.Type = TypeSystemUtilities.ToOperandSoftwareType(OperandTypeParser.ParseOperandType(type).Value, false);
                            break;
                        }

                        default:
                        {
                            throw new ElementSerializerException(string.Format("Unexptected attribute: {0}", GetAttributeName()));
                        }
                    }
                }
                while (MoveToNextAttribute());
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        #endregion private methods

        #region public methods

        /// <summary>
        /// Returns null when the underlying reader is already at end of file; otherwise it moves to
        /// the first content node and parses the PartElement there, and any structural error
        /// surfaces as an exception rather than as a partly filled result.
        /// </summary>
        public IFLDInstruction ReadInstruction()
        {
            InstructionEmulation newInstruction = null;

            if (!EOF)
            {
                // Only values present in the XML are filled; InternalGate and EnEno keep their
                // defaults, so gate-based capability checks on the result return false.
                newInstruction = new InstructionEmulation();

                MoveToContent();

                ReadNodePartElement(newInstruction);
            }

            return newInstruction;
        }

        #endregion public methods
    }
}
