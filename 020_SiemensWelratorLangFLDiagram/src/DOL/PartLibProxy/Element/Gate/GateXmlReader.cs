/*
 * Parses one FLDInternalGate XML element into an InternalGate by recursive descent over a
 * forward-only XML reader. Each ReadNode method checks its element name, reads its attributes,
 * then either steps past an empty element or loops over the children until the end element.
 * Unknown element or attribute names raise ElementSerializerException, so the format is closed.
 * The family resolved from the root's FamilyType attribute is stored on the gate before any child
 * is read, and the parameter-mapping check later depends on it. Children write into the same gate
 * object, so depending on its kind a repeated child appends, OR-combines or overwrites earlier
 * data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Parameters;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.TargetInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate
{

    /// <summary>
    /// Keeps the family library used to resolve FamilyType. It advances the XmlReader passed to the
    /// base as it parses, and ReadGate is its only public method.
    /// </summary>
    internal class GateXmlReader : XmlReaderBase
    {
        public GateXmlReader(XmlReader xmlReader, IInternalFamilyLib internalFamilyLib)
            : base(xmlReader)
        {
            // The library is needed whenever a FamilyType attribute is met, so a missing one is
            // rejected here rather than failing midway through a read.
            if (internalFamilyLib == null)
            {
                throw new ArgumentNullException("internalFamilyLib");
            }

            m_InternalFamilyLib = internalFamilyLib;
        }

        #region XML parsing

        /// <summary>
        /// Reads the root element. Attributes come first, so Name, GateType and Family are set
        /// before any child is parsed. Then children are read in any order and number until the end
        /// element.
        /// </summary>
        private void ReadNodeFLDInternalGateElement(InternalGate newInternalGate)
        {
            // CompareOrdinal makes the check case-sensitive, so an element named with different
            // casing is rejected.
            if (string.CompareOrdinal(GetNodeName(), "FLDInternalGate") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "FLDInternalGate"));
            }

            ReadAttributesOfNodeFLDInternalGateElement(newInternalGate);

            // An empty root has no end element to consume, so stepping past it finishes the read,
            // and the gate keeps only its attribute data.
            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();


            // Each case must leave the reader on the node after its child, otherwise this loop
            // would see the same node again. The loop stops on the root's end element.
            while (NodeType != XmlNodeType.EndElement)
            {
                switch (GetNodeName())
                {
                    #region Commands

                    case "Commands":
                        {
                            // A later Commands element replaces the list built by an earlier one.
                            ReadNodeCommands(newInternalGate);
                            break;
                        }

                    #endregion

                    #region InstructionMapping

                    case "InstructionMapping":
                        {
                            ReadNodeInstructionMapping(newInternalGate);
                            break;
                        }

                    #endregion

                    #region Flags

                    case "Flags":
                        {
                            // Flags accumulate, because each Flags element ORs its value into the
                            // gate's existing flags.
                            ReadNodeFlags(newInternalGate);
                            break;
                        }

                    #endregion

                    #region PlcArray

                    case "PlcArray":
                        {
                            // Entries from repeated PlcArray elements append to one list.
                            ReadNodePlcArray(newInternalGate);
                            break;
                        }

                    #endregion

                    #region GateClassName

                    case "GateClassName":
                        {
                            // Non-blank text overwrites, so the last GateClassName with text wins.
                            ReadNodeGateClassName(newInternalGate);
                            break;
                        }

                    #endregion

                    #region HardcodedLineInPin

                    case "HardcodedLineInPin":
                        {
                            // Overwrites even with null, see ReadNodeHardcodedLineInPin.
                            ReadNodeHardcodedLineInPin(newInternalGate);
                            break;
                        }

                    #endregion

                    #region HardcodedLineOutPin

                    case "HardcodedLineOutPin":
                        {
                            ReadNodeHardcodedLineOutPin(newInternalGate);
                            break;
                        }

                    #endregion

                    #region PlusCompileOutPin

                    case "PlusCompileOutPin":
                        {
                            ReadNodePlusCompileOutPin(newInternalGate);
                            break;
                        }

                    #endregion

                    #region PlusCompilePin

                    case "PlusCompilePin":
                        {
                            ReadNodePlusCompilePin(newInternalGate);
                            break;
                        }

                    #endregion

                    default:
                        {
                            // Any other child, including a known name with different casing,
                            // aborts the whole read.
                            throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                        }
                }
            }

            // Consumes the root's end element so the reader sits past the gate.
            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Collects the Target children into newInternalGate.PLCArray, delegating each one to a
        /// separate TargetInfoXmlReader.
        /// </summary>
        private void ReadNodePlcArray(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "PlcArray") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "PlcArray"));
            }

            ReadAttributesOfPlcArray();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }

            ReadAndMoveToContent();

            while (NodeType != XmlNodeType.EndElement)
            {
                if (GetNodeName() == "Target")
                {
                    // The nested reader is built on the underlying reader exposed by
                    // XmlReaderAccess. This loop moves forward only through the reading that
                    // ReadTargetInfo does on that reader.
                    var targetInfoXmlReader = new TargetInfoXmlReader(XmlReaderAccess.XmlReader);
                    IFLDTargetInfo targetInfo = targetInfoXmlReader.ReadTargetInfo();

                    // A Target that yields no info is dropped. The list is created only on the
                    // first real entry, so a PlcArray holding only such Targets leaves PLCArray
                    // null.
                    if (targetInfo != null)
                    {
                        if (newInternalGate.PLCArray == null)
                        {
                            newInternalGate.PLCArray = new PEList<IFLDTargetInfo>(1);
                        }

                        newInternalGate.PLCArray.Add(targetInfo);
                    }
                }
                else
                {
                    throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// PlcArray takes no attributes, and the first one found is named in the exception.
        /// </summary>
        private void ReadAttributesOfPlcArray()
        {
            bool success = MoveToFirstAttribute();

            if (success)
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            // Puts the reader back on the element if it is still on an attribute. The caller's
            // IsEmptyElement check describes the element only while the reader is positioned on
            // it.
            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Parses the optional text of a Flags element as an FLDInternalGateFlag and ORs it into
        /// the gate's flags.
        /// </summary>
        private void ReadNodeFlags(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "Flags") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Flags"));
            }

            ReadAttributesOfFlags();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();

            // The text is optional, so a Flags element holding no text goes straight to the end
            // element and changes nothing.
            if (NodeType == XmlNodeType.Text)
            {
                string elementText = Value;
                // Blank text is skipped, but it is still consumed by the read below.
                if (!string.IsNullOrWhiteSpace(elementText))
                {
                    FLDInternalGateFlag flag;

                    // Enum.TryParse without an ignoreCase argument is case-sensitive. It also
                    // accepts a comma-separated list of names or a numeric string, so one element
                    // can set several flags.
                    if (!Enum.TryParse(elementText, out flag))
                    {
                        throw new ElementSerializerException(string.Format("Flags not recognised: '{0}'", elementText));
                    }

                    // OR rather than assignment, so values from two Flags elements add up. For
                    // example, parsed values 1 and 2 give 3.
                    newInternalGate.Flags |= flag;
                }
                ReadAndMoveToContent();
            }

            // This works as a single check, not a loop: any node other than the end element after
            // the text throws at once.
            while (NodeType != XmlNodeType.EndElement)
            {
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// InstructionMapping holds only ParameterMappings children. Several are allowed, and all
        /// of them add to the same gate.
        /// </summary>
        private void ReadNodeInstructionMapping(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "InstructionMapping") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "InstructionMapping"));
            }

            // No attributes are allowed on InstructionMapping.
            ReadAttributesOfInstructionMapping();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();

            while (NodeType != XmlNodeType.EndElement)
            {
                if (GetNodeName() == "ParameterMappings")
                {
                    // Read Parameters
                    ReadNodeParameterMappings(newInternalGate);
                }
                else
                {
                    throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Reads ParameterMapped and GateOnlyParameter entries, then validates every name gathered
        /// on the gate so far against its family.
        /// </summary>
        private void ReadNodeParameterMappings(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "ParameterMappings") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Parameter"));
            }

            ReadAttributesOfParameterMappings();

            // An empty ParameterMappings returns before CheckParameterMapping, so it needs no
            // family.
            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();

            while (NodeType != XmlNodeType.EndElement)
            {
                switch (GetNodeName())
                {
                    #region Parameter

                    case "ParameterMapped":
                        {
                            ReadNodeParameterMapped(newInternalGate);
                            break;
                        }

                    case "GateOnlyParameter":
                        {
                            ReadNodeGateOnlyParameter(newInternalGate);
                            break;
                        }

                    #endregion

                    default:
                        {
                            throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                        }
                }
            }

            // Runs after all children are read and before the end element is consumed. The lists
            // live on the gate, so a second ParameterMappings also re-checks the entries of the
            // first.
            CheckParameterMapping(newInternalGate);

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// GateOnlyParameter carries its data in attributes only, and any child node throws.
        /// </summary>
        private void ReadNodeGateOnlyParameter(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "GateOnlyParameter") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Parameter"));
            }

            ReadAttributesOfGateOnlyParameter(newInternalGate);

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();

            while (NodeType != XmlNodeType.EndElement)
            {
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Writes straight into the gate instead of returning a value, unlike the pin and command
        /// attribute readers.
        /// </summary>
        private void ReadAttributesOfGateOnlyParameter(InternalGate newInternalGate)
        {
            bool success = MoveToFirstAttribute();

            if (success)
            {
                // Go through all attributes
                do
                {
                    // Each InternalGateName attribute adds one name with no blank check. An
                    // element with no attributes adds nothing, and names are validated only later
                    // in CheckParameterMapping.
                    switch (GetAttributeName())
                    {
                        case "InternalGateName":
                            {
                                string internalGateName = Value;
                                // Created lazily, so GateOnlyParameters stays null while no entry
                                // exists.
                                if (newInternalGate.GateOnlyParameters == null)
                                {
                                    newInternalGate.GateOnlyParameters = new List<string>();
                                }

                                newInternalGate.GateOnlyParameters.Add(internalGateName);
                                break;
                            }

                        default:
                            {
                                // An unknown attribute throws an ElementSerializerException
                                // without a message.
                                throw new ElementSerializerException();
                            }
                    }
                } while (MoveToNextAttribute());
            }
            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Read ParameterMapped
        /// </summary>
        /// <param name="newInternalGate"></param>
        private void ReadNodeParameterMapped(InternalGate newInternalGate)
        {
            // Like GateOnlyParameter, this element carries only attributes and must have no
            // children.
            if (string.CompareOrdinal(GetNodeName(), "ParameterMapped") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Parameter"));
            }

            ReadAttributesOfParameterMapped(newInternalGate);

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();

            while (NodeType != XmlNodeType.EndElement)
            {
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Builds one InternalMappedParameter from InternalGateName and InstructionName, which must
        /// be given together.
        /// </summary>
        private void ReadAttributesOfParameterMapped(InternalGate newInternalGate)
        {
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                string fldInternalGateName = null;
                string fldInstructionName = null;

                // Go through all attributes
                do
                {
                    switch (GetAttributeName())
                    {
                        case "InternalGateName":
                            {
                                fldInternalGateName = Value;
                                break;
                            }
                        case "InstructionName":
                            {
                                // Instruction name
                                fldInstructionName = Value;
                                break;
                            }
                        default:
                            {
                                throw new ElementSerializerException();
                            }
                    }
                } while (MoveToNextAttribute());

                // XOR is true when exactly one value is blank. InternalGateName='A' without
                // InstructionName gives false ^ true = true and throws. Both missing gives true ^
                // true = false, and the element is ignored.
                if (string.IsNullOrWhiteSpace(fldInternalGateName) ^ string.IsNullOrWhiteSpace(fldInstructionName))
                {
                    throw new ElementSerializerException("internalGateName and instructionName have to be set, not only one!");
                }
                
                // Whitespace counts as missing, so only the case where both are set adds an entry.
                if (!string.IsNullOrWhiteSpace(fldInternalGateName) && !string.IsNullOrWhiteSpace(fldInstructionName))
                {
                    if (newInternalGate.MappedParameters == null)
                    {
                        newInternalGate.MappedParameters = new List<IFLDInternalMappedParameter>();
                    }
                    // Only FLDInternalGateName is later checked against the family's parameter
                    // names; FLDInstructionName is stored unchecked.
                    newInternalGate.MappedParameters.Add(new InternalMappedParameter() { FLDInstructionName = fldInstructionName, FLDInternalGateName = fldInternalGateName });
                }
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// check mapped parameters
        /// </summary>
        /// <param name="newInternalGate"></param>
        private void CheckParameterMapping(InternalGate newInternalGate)
        {
            // There is nothing to check unless one of the lists has entries, so a gate without
            // mappings may have no family at all.
            if (newInternalGate != null)
            {
                var gateOnlyParameters = newInternalGate.GateOnlyParameters;
                var mappedParameters = newInternalGate.MappedParameters;

                if ((gateOnlyParameters != null && gateOnlyParameters.Count > 0)
                    || (mappedParameters != null && mappedParameters.Count > 0))
                {
                    // Family comes from the root's FamilyType attribute, which is read before any
                    // child. A root without that attribute, or whose lookup returned null, fails
                    // here.
                    if (newInternalGate.Family == null)
                    {
                        throw new ElementSerializerException("Found gate with 'gate only parameters' or 'mapped parameters' but without family.");
                    }

                    // List.Contains below uses default string equality, which is ordinal and
                    // case-sensitive. For example, a library name 'EN' does not match a mapped
                    // 'en'.
                    var paramNames = new List<string>(newInternalGate.Family.LibraryParameterInfo.Length);
                    foreach (IInternalFamilyLibraryParameterInfo paramInfo in newInternalGate.Family.LibraryParameterInfo)
                    {
                        paramNames.Add(paramInfo.Name);
                    }

                    if (gateOnlyParameters != null)
                    {
                        foreach (string param in gateOnlyParameters)
                        {
                            // Each lookup scans the whole name list, so the cost grows with the
                            // number of names times the number of entries.
                            if (!paramNames.Contains(param))
                            {
                                throw new ElementSerializerException(string.Format("Gate only Parameter name not defined. Maybe casing is wrong. Name: {0}", param));
                            }
                        }
                    }

                    if (mappedParameters != null)
                    {
                        foreach (IFLDInternalMappedParameter mappedParameter in mappedParameters)
                        {
                            // The first unknown name aborts the read, and later entries are not
                            // reported.
                            if (!paramNames.Contains(mappedParameter.FLDInternalGateName))
                            {
                                throw new ElementSerializerException(string.Format("FLD internal gate name not defined. Maybe casing is wrong. Name: {0}", mappedParameter.FLDInternalGateName));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flags takes no attributes; text is its only content.
        /// </summary>
        private void ReadAttributesOfFlags()
        {
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }


            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// ParameterMappings takes no attributes; its data is entirely in its children.
        /// </summary>
        private void ReadAttributesOfParameterMappings()
        {
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        private void ReadAttributesOfInstructionMapping()
        {
            // Go through all attributes

            bool success = MoveToFirstAttribute();

            // The exception names only the first attribute found.
            if (success)
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Read the XML files of commands.
        /// </summary>
        /// <param name="newInternalGate"></param>
        private void ReadNodeCommands(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "Commands") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Parameter"));
            }

            ReadAttributesOfNodeCommands();

            // An empty Commands element returns before the assignment below, so any earlier
            // Commands value stays in place.
            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();

            // A fresh list for each Commands element. A non-empty Commands with no Command
            // children therefore sets an empty list rather than null.
            var commands = new List<InternalGateCommand>();
            while (NodeType != XmlNodeType.EndElement)
            {
                if(GetNodeName() == "Command")
                {
                    var element = ReadNodeCommand(newInternalGate);
                    // A Command whose attributes did not form a complete command comes back null
                    // and is left out.
                    if (element != null) {
                        commands.Add(element);
                    }
                } else
                {
                    throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }                
            }

            // Replaces rather than merges with an earlier list.
            newInternalGate.Commands = commands;

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Reads one Command element whose data is entirely in attributes. Returns null when those
        /// attributes are incomplete.
        /// </summary>
        private InternalGateCommand ReadNodeCommand(InternalGate newInternalGate)
        {
            InternalGateCommand command = null;
            
            if (string.CompareOrdinal(GetNodeName(), "Command") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "Parameter"));
            }
            
            command = ReadAttributesOfNodeCommand();
            
            // Both branches leave the reader past the Command, so the caller's loop moves on to
            // the next sibling.
            if (IsEmptyElement)
            {
                ReadAndMoveToContent();
            } else
            {
                ReadAndMoveToContent();
                while (NodeType != XmlNodeType.EndElement)
                {
                    throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
                }
                ReadEndElementAndMoveToContent();
            }                       

            return command;
        }

        /// <summary>
        /// Stores Name and GateType as given and resolves FamilyType to a family object through the
        /// library passed to the constructor.
        /// </summary>
        private void ReadAttributesOfNodeFLDInternalGateElement(InternalGate newInternalGate)
        {
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                // Go through all attributes
                do
                {
                    switch (GetAttributeName())
                    {
                        case "Name":
                            {
                                string familyName = Value;
                                newInternalGate.Name = familyName;
                                break;
                            }

                        case "GateType":
                            {
                                string gateType = Value;
                                newInternalGate.GateType = gateType;
                                break;
                            }

                        case "FamilyType":
                            {
                                string strfamilyType = Value;

                                // Enum.Parse is case-sensitive here. For a value naming no
                                // FamilyType member, it throws ArgumentException rather than
                                // ElementSerializerException. A missing FamilyType attribute
                                // leaves Family unset.
                                var familyType = (FamilyType)(Enum.Parse(typeof(FamilyType), strfamilyType));

                                // CheckParameterMapping later reads LibraryParameterInfo from this
                                // family.
                                var family = m_InternalFamilyLib.GetFLDInternalFamily(familyType);
                                newInternalGate.Family = family;
                                break;
                            }

                        // Version and xmlns are accepted and ignored; any other attribute throws.
                        case "Version":
                        case "xmlns":
                            {
                                break;
                            }

                        default:
                            throw new ElementSerializerException();
                    }
                } while (MoveToNextAttribute());
            }
            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        private void ReadAttributesOfNodeCommands()
        {
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Collects FragmentType, Command and NegatedCommand. A command is built only when
        /// FragmentType is non-blank and at least one of the other two is too.
        /// </summary>
        private InternalGateCommand ReadAttributesOfNodeCommand()
        {
            InternalGateCommand command = null;

            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                string fragmentType = null;
                string commandString = null;
                string negatedCommand = null;

                // Go through all attributes
                do
                {
                    switch (GetAttributeName())
                    {
                        case "FragmentType":
                            {
                                fragmentType = Value;
                                break;
                            }

                        case "Command":
                            {
                                commandString = Value;
                                break;
                            }

                        case "NegatedCommand":
                            {
                                negatedCommand = Value;
                                break;
                            }

                        default:
                            throw new ElementSerializerException();
                    }
                } while (MoveToNextAttribute());

                // For example, FragmentType='F' with only NegatedCommand='N' yields a command
                // whose Command is null. FragmentType alone, or Command without FragmentType,
                // yields null.
                if (!string.IsNullOrWhiteSpace(fragmentType)
                    && (!string.IsNullOrWhiteSpace(commandString) || !string.IsNullOrWhiteSpace(negatedCommand))) 
                {
                    // Values are stored as read, so a present but blank Command or NegatedCommand
                    // is kept as that string rather than null.
                    command = new InternalGateCommand() {
                        FragmentType = fragmentType,
                        Command = commandString,
                        NegatedCommand = negatedCommand
                    };
                }
            }
            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }

            return command;
        }

        /// <summary>
        /// Sets GateClassName from non-blank text. Empty or blank content leaves any earlier value.
        /// </summary>
        private void ReadNodeGateClassName(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "GateClassName") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "GateClassName"));
            }

            ReadAttributesOfGateClassName();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();



            // At most one text node may come before the end element; any other node throws below.
            if (NodeType == XmlNodeType.Text)
            {
                string elementText = Value;
                if (!string.IsNullOrWhiteSpace(elementText))
                {
                    newInternalGate.GateClassName = elementText;
                }
                ReadAndMoveToContent();
            }

            while (NodeType != XmlNodeType.EndElement)
            {
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        private void ReadAttributesOfGateClassName()
        {
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Both hardcoded pin elements share ReadAttributesOfHardcodedLinePin, and neither may have
        /// content.
        /// </summary>
        private void ReadNodeHardcodedLineInPin(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "HardcodedLineInPin") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "HardcodedLineInPin"));
            }

            // Assigned even when the reader returns null, so a later HardcodedLineInPin with blank
            // attributes clears an earlier pin.
            newInternalGate.HardcodedLineInPin = ReadAttributesOfHardcodedLinePin();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();

            while (NodeType != XmlNodeType.EndElement)
            {
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Returns a pin info when PinName or PinNumber is non-blank, and null otherwise.
        /// </summary>
        private IFLDInternalPinInfo ReadAttributesOfHardcodedLinePin()
        {
            IFLDInternalPinInfo pinParameter = null;
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                string pinName = null;
                string pinNumber = null;

                // Go through all attributes
                do
                {
                    switch (GetAttributeName())
                    {
                        case "PinName":
                            {
                                pinName = Value;
                                break;
                            }

                        case "PinNumber":
                            {
                                pinNumber = Value;
                                break;
                            }

                        default:
                        {
                            throw new ElementSerializerException();
                        }
                    }
                } while (MoveToNextAttribute());

                // One value is enough. For example, PinNumber='3' alone yields an info with
                // PinName null. PinNumber stays a string and is not parsed.
                if (!string.IsNullOrWhiteSpace(pinName) || !string.IsNullOrWhiteSpace(pinNumber))
                {
                    pinParameter = new InternalPinInfo() {
                        PinName = pinName,
                        PinNumber = pinNumber
                    };
                }
            }
            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }

            return pinParameter;
        }

        private void ReadNodeHardcodedLineOutPin(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "HardcodedLineOutPin") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "HardcodedLineOutPin"));
            }

            // Same overwrite rule as the in-pin: a null result replaces an earlier out-pin.
            newInternalGate.HardcodedLineOutPin = ReadAttributesOfHardcodedLinePin();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();

            while (NodeType != XmlNodeType.EndElement)
            {
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        /// <summary>
        /// Stores non-blank text as PlusCompileOutPin, following the same text pattern as
        /// GateClassName.
        /// </summary>
        private void ReadNodePlusCompileOutPin(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "PlusCompileOutPin") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "PlusCompileOutPin"));
            }

            ReadAttributesOfPlusCompileOutPin();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();



            // Blank text is consumed but leaves any earlier PlusCompileOutPin unchanged.
            if (NodeType == XmlNodeType.Text)
            {
                string elementText = Value; 
                if (!string.IsNullOrWhiteSpace(elementText))
                {
                    newInternalGate.PlusCompileOutPin = elementText;
                }
                ReadAndMoveToContent();
            }

            while (NodeType != XmlNodeType.EndElement)
            {
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        private void ReadAttributesOfPlusCompileOutPin()
        {
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Stores non-blank text as PlusCompilePin. An empty element or blank text keeps the
        /// earlier value.
        /// </summary>
        private void ReadNodePlusCompilePin(InternalGate newInternalGate)
        {
            if (string.CompareOrdinal(GetNodeName(), "PlusCompilePin") != 0)
            {
                throw new ElementSerializerException(string.Format("Node type {0} expected.", "PlusCompilePin"));
            }

            ReadAttributesOfPlusCompilePin();

            if (IsEmptyElement)
            {
                ReadAndMoveToContent();

                return;
            }
            ReadAndMoveToContent();



            if (NodeType == XmlNodeType.Text)
            {
                string elementText = Value;
                if (!string.IsNullOrWhiteSpace(elementText))
                {
                    newInternalGate.PlusCompilePin = elementText;
                }
                ReadAndMoveToContent();
            }

            while (NodeType != XmlNodeType.EndElement)
            {
                throw new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName()));
            }

            ReadEndElementAndMoveToContent();
        }

        private void ReadAttributesOfPlusCompilePin()
        {
            // Go through all attributes
            bool success = MoveToFirstAttribute();

            if (success)
            {
                throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
            }

            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        #endregion XML parsing

        /// <summary>
        /// Returns null when the reader is at end of stream, and otherwise a gate parsed from the
        /// current element. Any parse error propagates, so no partial gate is returned.
        /// </summary>
        public IFLDInternalGate ReadGate()
        {
            InternalGate internalGate = null;

            if (!EOF)
            {
                internalGate = new InternalGate();

                // Positions the reader on a content node before ReadNodeFLDInternalGateElement
                // checks the root name.
                MoveToContent();

                // After a successful read, the reader sits past the gate's end element, so the
                // stream can continue with any following content.
                ReadNodeFLDInternalGateElement(internalGate);
            }

            return internalGate;
        }

        // Variables

        private readonly IInternalFamilyLib m_InternalFamilyLib;
    }
}
