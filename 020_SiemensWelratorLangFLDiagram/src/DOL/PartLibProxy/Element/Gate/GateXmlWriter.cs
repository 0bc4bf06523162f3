/*
 * Serializes a gate definition into XML through the writer held by the XmlWriterBase base class.
 * WriteFLDInternalGate is the public entry point. It opens one FLDInternalGate element, writes its
 * attributes, and then calls the child writers in a fixed order. Each child writer emits its
 * element only when the gate has data for it, so empty collections and blank strings leave nothing
 * in the output. Target entries in the PlcArray go to a TargetInfoXmlWriter that shares the same
 * underlying writer, so all output lands in one stream in call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.TargetInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate
{
	internal class GateXmlWriter : XmlWriterBase
    {
		public GateXmlWriter(XmlWriter xmlWriter) : base(xmlWriter)
		{
		}

	    /// <summary>
	    /// The namespace is attached only when the gate is the document root, so a nested gate
	    /// takes the enclosing element's namespace. Attributes must be written before any child
	    /// element, which is why all four come first.
	    /// </summary>
	    private void WriteNodeFLDInternalGateElement(IFLDInternalGate fLDInternalGate, bool isRootElement)
	    {
		    using (isRootElement
			    ? WriteStartElement("FLDInternalGate",
				    "http://www.siemens.com/2015/10/Welrator/BlockLogic/FLDiagram/PartLibProxy/GateLib")
			    : WriteStartElement("FLDInternalGate"))
		    {
				// attributes
			    WriteAttributeString("Version", "V1.3");
			    WriteAttributeString("Name", fLDInternalGate.Name);
			    WriteAttributeString("GateType", fLDInternalGate.GateType);
			    // Family must be set, because it is dereferenced here without a null check.
			    WriteAttributeString("FamilyType", fLDInternalGate.Family.FamilyName);

				// childs
			    WriteNodeCommands(fLDInternalGate);
			    WriteNodeFlags(fLDInternalGate);
			    WriteNodePlcArray(fLDInternalGate);
			    WriteNodeInstructionMapping(fLDInternalGate);
			    WriteNodeGateClassName(fLDInternalGate);
			    WriteNodesForHardcodedLinePin(fLDInternalGate);
			    WriteNodeForPlusCompileOutPin(fLDInternalGate);
			    WriteNodeForPlusCompilePin(fLDInternalGate);
			}
		}

	    private void WriteNodePlcArray(IFLDInternalGate fLDInternalGate)
	    {
		    if (fLDInternalGate != null &&
		        fLDInternalGate.PLCArray != null && fLDInternalGate.PLCArray.Count > 0)
		    {
			    using (WriteStartElement("PlcArray"))
			    {
				    foreach (var fldTargetInfo in fLDInternalGate.PLCArray)
				    {
					    // Each target is written by a new writer bound to the same underlying
					    // XmlWriter, so its element nests inside PlcArray.
					    var dummy = new TargetInfoXmlWriter(XmlWriter);
					    dummy.WriteTarget(fldTargetInfo);
				    }
			    }
		    }
		}

	    private void WriteNodeFlags(IFLDInternalGate fLDInternalGate)
	    {
		    if (fLDInternalGate != null && fLDInternalGate.Flags != FLDInternalGateFlag.None)
		    {
			    var flags = fLDInternalGate.Flags;
			    var listFlags = new List<FLDInternalGateFlag>();
			    // Splits the flag set into single bits by checking all 32 positions from lowest to
			    // highest. For a value of 5, the masks 1 and 4 are found and become two Flags
			    // elements in that order.
			    for (int index = 0; index < 32; index++)
			    {
				    int flagMask = (int) flags & (1 << index);
				    if (flagMask != 0)
				    {
					    var flag = (FLDInternalGateFlag) flagMask;
						listFlags.Add(flag);
				    }
			    }
			    if (listFlags.Count > 0)
			    {
				    foreach (var flag in listFlags)
				    {
						using (WriteStartElement("Flags"))
						{
							// Each single-bit value becomes its own Flags element holding the
							// enum's text form.
							XmlWriter.WriteValue(flag.ToString());
						}
					}
				}
		    }
		}

	    private void WriteNodeCommands(IFLDInternalGate fLDInternalGate)
	    {
		    if (fLDInternalGate != null && fLDInternalGate.Commands != null)
		    {
			    // Materializing the sequence once lets the count check and the loop see the same
			    // items. An empty sequence writes no Commands element.
			    IList<IFLDInternalGateCommand> commands = fLDInternalGate.Commands.ToList();
				if (commands.Count > 0)
				{
					using (WriteStartElement("Commands"))
					{
					    foreach (var cmd in commands)
					    {
						    // WriteNodeCommand skips null entries, but the Commands element has
						    // already been opened for them.
						    WriteNodeCommand(cmd);
					    }
				    }
			    }
		    }
	    }

	    private void WriteNodeInstructionMapping(IFLDInternalGate fLDInternalGate)
	    {
		    if (fLDInternalGate != null)
		    {
			    var gateOnlyParameters = fLDInternalGate.GateOnlyParameters;
			    var mappedParameters = fLDInternalGate.MappedParameters;
			    // The wrapper pair is written when either list has entries. If every entry later
			    // turns out blank, ParameterMappings stays empty.
			    if ((gateOnlyParameters != null && gateOnlyParameters.Count > 0) ||
			        (mappedParameters != null && mappedParameters.Count > 0))
			    {
				    using (WriteStartElement("InstructionMapping"))
				    {
					    using (WriteStartElement("ParameterMappings"))
					    {
						    WriteNodeGateOnlyParameter(gateOnlyParameters);
						    WriteNodeParameterMapping(mappedParameters);
					    }
				    }
			    }
		    }
		}

	    private void WriteNodeGateOnlyParameter(IList<string> gateOnlyParameters)
	    {
		    if (gateOnlyParameters != null)
		    {
			    foreach (var parameter in gateOnlyParameters)
			    {
				    // Blank or whitespace-only names produce no element.
				    if (string.IsNullOrWhiteSpace(parameter) == false)
				    {
					    using (WriteStartElement("GateOnlyParameter"))
					    {
						    WriteAttributeString("InternalGateName", parameter);
					    }
				    }
			    }
		    }
	    }

	    private void WriteNodeParameterMapping(IList<IFLDInternalMappedParameter> mappedParameters)
	    {
		    if (mappedParameters != null)
		    {
			    foreach (var mappedParameter in mappedParameters)
			    {
				    // The XOR is true when exactly one name is blank, for example an instruction
				    // name with an empty gate name. That case aborts serialization, while an entry
				    // with both names blank is skipped below without error.
				    if (string.IsNullOrWhiteSpace(mappedParameter.FLDInstructionName) ^ string.IsNullOrWhiteSpace(mappedParameter.FLDInternalGateName))
					{
						throw new ElementSerializerException("FLDInstructionName XOR FLDInternalGateName is empty, both have to be set!");
					}

					if (string.IsNullOrWhiteSpace(mappedParameter.FLDInstructionName) == false && string.IsNullOrWhiteSpace(mappedParameter.FLDInternalGateName) == false)
				    {
					    using (WriteStartElement("ParameterMapped"))
					    {
						    WriteAttributeString("InstructionName", mappedParameter.FLDInstructionName);
						    WriteAttributeString("InternalGateName", mappedParameter.FLDInternalGateName);
					    }
				    }
			    }
		    }
	    }

	    private void WriteNodeCommand(IFLDInternalGateCommand command)
	    {
		    if (command != null)
		    {
				using (WriteStartElement("Command"))
				{
					// FragmentType is always written, while the two command texts are omitted when
					// blank.
					WriteAttributeString("FragmentType", command.FragmentType);

					if (string.IsNullOrWhiteSpace(command.Command) == false)
					{
						WriteAttributeString("Command", command.Command);
					}

					if (string.IsNullOrWhiteSpace(command.NegatedCommand) == false)
					{
						WriteAttributeString("NegatedCommand", command.NegatedCommand);
					}
				}
			}
		}

	    private void WriteNodeGateClassName(IFLDInternalGate fLDInternalGate)
	    {
		    if (fLDInternalGate != null && string.IsNullOrWhiteSpace(fLDInternalGate.GateClassName) == false)
		    {
			    using (WriteStartElement("GateClassName"))
			    {
				    XmlWriter.WriteValue(fLDInternalGate.GateClassName.ToString());
			    }
		    }
		}

	    private void WriteNodesForHardcodedLinePin(IFLDInternalGate fLDInternalGate)
	    {
		    if (fLDInternalGate != null)
		    {
				// The in pin is written before the out pin, and each appears only when it is
				// present and carries a name or a number.
				WriteNodeForHardcodedLinePin(fLDInternalGate.HardcodedLineInPin, "HardcodedLineInPin");
				WriteNodeForHardcodedLinePin(fLDInternalGate.HardcodedLineOutPin, "HardcodedLineOutPin");
			}
		}

	    private void WriteNodeForPlusCompileOutPin(IFLDInternalGate fLDInternalGate)
	    {
		    if (fLDInternalGate != null && !string.IsNullOrWhiteSpace(fLDInternalGate.PlusCompileOutPin))
		    {
			    using (WriteStartElement("PlusCompileOutPin"))
			    {
				    XmlWriter.WriteValue(fLDInternalGate.PlusCompileOutPin);
			    }
		    }
		}

	    private void WriteNodeForPlusCompilePin(IFLDInternalGate fLDInternalGate)
	    {
		    if (fLDInternalGate != null && !string.IsNullOrWhiteSpace(fLDInternalGate.PlusCompilePin))
		    {
			    using (WriteStartElement("PlusCompilePin"))
			    {
				    XmlWriter.WriteValue(fLDInternalGate.PlusCompilePin);
			    }
		    }
		}

	    private void WriteNodeForHardcodedLinePin(IFLDInternalPinInfo hardcodedLinePin, string nodeName)
	    {
		    if (hardcodedLinePin != null)
		    {
				// The node name is checked only for a non-null pin, because a null pin returns
				// before this check.
				if(string.IsNullOrWhiteSpace(nodeName))
					throw new ArgumentNullException("nodeName");

				// At least one of name or number must be non-blank for the element to be emitted.
				// Each attribute is then added only if its own value is non-blank.
				if (!string.IsNullOrWhiteSpace(hardcodedLinePin.PinName) || !string.IsNullOrWhiteSpace(hardcodedLinePin.PinNumber))
				{
					using (WriteStartElement(nodeName))
					{
						if (!string.IsNullOrWhiteSpace(hardcodedLinePin.PinName))
						{
							WriteAttributeString("PinName", hardcodedLinePin.PinName);
						}

						if (!string.IsNullOrWhiteSpace(hardcodedLinePin.PinNumber))
						{
							WriteAttributeString("PinNumber", hardcodedLinePin.PinNumber);
						}
					}
				}
			}
		}

	    /// <summary>
	    /// Returns true whenever it returns normally. A null gate or a mapped parameter with only
	    /// one name set ends in an exception instead.
	    /// </summary>
	    public bool WriteFLDInternalGate(IFLDInternalGate fLDInternalGate, bool isRootElement)
	    {
		    bool retVal=true;

			if(fLDInternalGate == null)
				throw new ArgumentNullException("fLDInternalGate");

		    WriteNodeFLDInternalGateElement(fLDInternalGate, isRootElement);

		    return retVal;
		}
    }
}
