/*
 * Writes a sequence of instructions as one PartElements element carrying Version V1.0, the
 * attribute the matching reader accepts. Each non-null instruction becomes a child written by an
 * Instruction.XmlWriter on the same underlying writer, so its output nests inside the open
 * element. A null sequence throws ArgumentNullException before anything is written.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Shared.Descriptor;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Instruction;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib
{
  using System.Collections.Generic;

  /// <summary>
  /// Class for Writing details from client to xml.
  /// </summary>
  internal class XmlWriter : XmlWriterBase
  {
    #region constructor region
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="xmlWriter">The underlying XML writer</param>
    public XmlWriter(System.Xml.XmlWriter xmlWriter)
      : base(xmlWriter)
    {
    }
    #endregion

    #region internal data region
    private void WriteNodeFLDParts(IEnumerable<IFLDInstruction> fLDInstructions)
    {
      // The object returned here is disposed only after every child has been written.
      using (this.WriteStartElement("PartElements"))
      {
        this.WriteAttributeString("Version", "V1.0");

        foreach (IFLDInstruction fLDPart in fLDInstructions)
        {
          // Null entries are dropped, so the output can hold fewer PartElement children than the
          // input has items.
          if (null != fLDPart)
          {
            this.WriteNodeFLDPart(fLDPart);
          }
        }
      }
    }

    private void WriteNodeFLDPart(IFLDInstruction fLDInstruction)
    {
      Instruction.XmlWriter xmlWriter = new Instruction.XmlWriter(this.XmlWriter);
      xmlWriter.WriteInstruction(fLDInstruction);
    }
    #endregion

    /// <summary>
    /// Write fLDInstruction.
    /// </summary>
    /// <param name="fLDInstruction">The fLDInstruction to write</param>
    public bool WriteFLDInstructions(IEnumerable<IFLDInstruction> fLDInstruction)
    {
      bool success = true;

      if (null == fLDInstruction)
      {
        // This check runs before WriteNodeFLDParts, so no partial PartElements element is emitted
        // for a null argument.
        throw new ArgumentNullException("fLDInstruction");
      }

      this.WriteNodeFLDParts(fLDInstruction);
      return success;
    }
  }
}
