/*
 * Reads a PartElements XML element into a list of instructions, starting from ReadFamilies and
 * passing through ReadNodeFLDPartElements. Each PartElement child is handed to an
 * Instruction.XmlReader built on the same underlying reader, so that reader's position carries
 * straight back into this loop. Parameters children are skipped whole, and any other child name
 * throws ElementSerializerException. At end of stream the result is null rather than an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Utilities.Serialization.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Shared.Descriptor;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib
{
  /// <summary>
  /// Class to read an Instruction library from XML
  /// </summary>
  internal class XmlReader : XmlReaderBase
  {
    #region constructor region
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="xmlReader">The underlying XML reader</param>
    public XmlReader(System.Xml.XmlReader xmlReader)
      : base(xmlReader)
    {
    }
    #endregion
    #region XmlReaderBase region

    #region internal data read from xml
    private void ReadNodeFLDPartElements(IList<IFLDInstruction> newInternalFamilies)
    {
      // When the current node is not PartElements, nothing is consumed and the caller's list stays
      // empty.
      if (string.CompareOrdinal(this.GetNodeName(), "PartElements") == 0)
      {
        // Only Version attributes are accepted on PartElements; any other attribute name throws.
        this.ReadAttributesOfNodePartElements();

        if (this.IsEmptyElement)
        {
          // An empty element has no end tag, so one read moves past it entirely.
          this.ReadAndMoveToContent();
        }
        else
        {
          this.ReadAndMoveToContent();
          // Each case must leave the reader on the next child or on the closing tag, or this loop
          // cannot advance.
          while (this.NodeType != XmlNodeType.EndElement)
          {
            switch (this.GetNodeName())
            {
              case "PartElement":
                {
                  Instruction.XmlReader xmlReaderInstructionLibInstruction = new Instruction.XmlReader(XmlReaderAccess.XmlReader);
                  IFLDInstruction instruction = xmlReaderInstructionLibInstruction.ReadInstruction();
                  newInternalFamilies.Add(instruction);
                }
                break;

              case "Parameters":
                // Skip consumes the whole Parameters subtree, and MoveToContent then passes any
                // whitespace before the next child.
                XmlReaderAccess.XmlReader.Skip();
                this.MoveToContent();
                break;

              default:
                {
                  throw new ElementSerializerException(String.Format("Unexpected node name: {0}", this.GetNodeName()));
                }
            }
          }
          this.ReadEndElementAndMoveToContent();
        }
      }
    }

    private void ReadAttributesOfNodePartElements()
    {
      if (this.MoveToFirstAttribute())
      {
        do
        {
          if (this.GetAttributeName() != "Version")
          {
            throw new ElementSerializerException();
          }
        }
        while (this.MoveToNextAttribute());
      }
      // The attribute walk can end on an attribute node, so the reader returns to the element
      // before IsEmptyElement is checked.
      if (this.NodeType == XmlNodeType.Attribute)
      {
        this.MoveToElement();
      }
    }

    #endregion
    /// <summary>
    /// Reads a list of families from an XmlReader object to a list of families.
    /// </summary>
    /// <returns> Returns an IList of families.</returns>
    public IList<IFLDInstruction> ReadFamilies()
    {
      IList<IFLDInstruction> FLDInstructions = null;
      // Callers must handle null here, which is distinct from an empty list.
      if (!this.EOF)
      {
        FLDInstructions = new List<IFLDInstruction>();
        // Moving to content passes the XML declaration and whitespace so the name check sees the
        // root element.
        this.MoveToContent();
        this.ReadNodeFLDPartElements(FLDInstructions);
      }
      return FLDInstructions;
    }

    #endregion
  }
}
