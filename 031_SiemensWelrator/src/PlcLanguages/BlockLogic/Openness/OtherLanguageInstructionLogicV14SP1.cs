using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  internal class OtherLanguageInstructionLogicV14SP1 : ICalculateInterface
  {

    public virtual void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      if (opns == null)
      {
        throw new System.ArgumentNullException("opns");
      }

      // A direct cast, so a non-instruction object throws InvalidCastException rather than
      // ArgumentException.
      InstructionOpns instruction = (InstructionOpns)opns;
      ExportV14SP1(xmlWriter, flags, instruction, opns.Language);
    }

    /// <summary>
    /// The element order written here (attributes, leading comments, token, trailing comments,
    /// template values, instance, parameters) is the order the V15 importer accepts.
    /// </summary>
    private static void ExportV14SP1(XmlWriter xmlWriter, CompileUnitExportFlags flags, InstructionOpns instruction, ProgrammingLanguage language = ProgrammingLanguage.LAD)
    {
      if (xmlWriter == null)
      {
        throw new System.ArgumentNullException("xmlWriter");
      }

      if (instruction == null)
      {
        throw new System.ArgumentNullException("instruction");
      }

      xmlWriter.WriteStartElement("Instruction");

      // export the instruction attributes
      instruction.Attributes.Export(xmlWriter, flags);

      // export comment before instruction token
      if (instruction.IsCommentListBeforeTokenDefined)
      {
        CommentGOpns.Export(xmlWriter, flags, instruction.CommentListBeforeToken, language);
      }

      // export instruction token
      if (instruction.IsTokenDefined)
      {
        TokenOpns.Export(xmlWriter, flags, instruction.Token);
      }

      // export comment after instruction token
      if (instruction.IsCommentListAfterTokenDefined)
      {
        CommentGOpns.Export(xmlWriter, flags, instruction.CommentListAfterToken, language);
      }

      // export the list of template values
      if (instruction.IsTemplateValueListDefined)
      {
        foreach (TemplateValueOpns templateValue in instruction.TemplateValueList)
        {
          templateValue.Export(xmlWriter, flags);
        }
      }

      // export the instance, the pragma, the parameters and the accesses
      if (instruction.IsInstanceDefined)
      {
        instruction.Instance.Export(xmlWriter, flags);
      }

      // export the parameters
      if (instruction.IsParameterListDefined)
      {
        foreach (ParameterOpns parameter in instruction.ParameterList)
        {
          // Each parameter takes on the language of the instruction before it is exported,
          // overwriting whatever language it had.
          parameter.Language = language;
          parameter.Export(xmlWriter, flags);
        }
      }

      xmlWriter.WriteEndElement();
    }


    /// <summary>
    /// Imports the data provided by an XML representation into an OPENNESS object.
    /// </summary>
    /// <param name="opns">The OPENNESS object is filled with the data.</param>
    /// <param name="xmlReader">The XML representation to read the data from.</param>
    /// <param name="language">Language the OPNS object belongs to (LAD,FBD or UNIFIED BRIVOBEX).</param>
    /// <param name="parentUId">UID of the parent OPENNESS object.</param>
    /// <param name="extraParams">additional parameters.</param>
    public virtual void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
    {
      InstructionOpns instruction = (InstructionOpns)opns;
      // extraParams must be a boxed int; null or any other type makes this unboxing throw.
      int accessCount = (int)extraParams;
      ImportV14SP1(instruction, xmlReader, parentUId, accessCount);
    }

    private static void ImportV14SP1(InstructionOpns instruction, XmlReader xmlReader, string parentUId, int accessCount)
    {
      if (xmlReader == null)
      {
        throw new System.ArgumentNullException("xmlReader");
      }

      instruction.Attributes = ImportAttributes(xmlReader, parentUId);

      var importcomplete = false;

      // An empty element that is not an Instruction element still goes into the loop.
      if (!xmlReader.IsEmptyElement || (xmlReader.Name != "Instruction"))
      {
        do
        {
          importcomplete = false;

          if (xmlReader.NodeType == XmlNodeType.Element)
          {
            switch (xmlReader.Name)
            {
              case "Comment":
              case "LineComment":
              case "Instance":
              case "Parameter":
              case "Token":
              case "Access":
                XmlReader subReader = xmlReader.ReadSubtree();

                subReader.MoveToContent();
                // A true result means the reader already sits on the next node, so the loop
                // condition then skips Read() and does not pass over that node.
                importcomplete = CallInfoOpns.ImportCallInfoContent(instruction, subReader, parentUId, accessCount, instruction.Language);


                // Due to wrong implementation of CallInfoOpns, it reads supposedly the whole subTree, even in the case of InstructionOpns.
                // So it is necessary to skip all now the having reading the whole subtree
                xmlReader.Skip();
                break;

              case "TemplateValue":
                if (!instruction.IsTemplateValueListDefined)
                {
                  instruction.TemplateValueList = new List<TemplateValueOpns>();
                  instruction.IsTemplateValueListDefined = true;
                }

                TemplateValueOpns templateValue = new TemplateValueOpns(new TemplateValueOpnsLogicV14SP1(), xmlReader, instruction.Language, parentUId);
                instruction.TemplateValueList.Add(templateValue);
                break;
            }
          }
        }
        while (importcomplete || xmlReader.Read());
      }
    }

    /// <summary>
    /// Unlike ImportWithInstance, this reads no UID, and it checks the name only when one is
    /// present.
    /// </summary>
    private static InstructionAttributesOpns ImportAttributes(XmlReader xmlReader, string parentUId)
    {
      if (xmlReader == null)
      {
        throw new System.ArgumentNullException("xmlReader");
      }

      var attributes = new InstructionAttributesOpns();
      attributes.Name = xmlReader.GetAttribute("Name");
      if (!string.IsNullOrEmpty(attributes.Name))
      {
        OpnsStaticHelper.CheckForName(attributes.Name, "Name", "Instruction", parentUId);
      }
      attributes.Version = xmlReader.GetAttribute("Version");

      return attributes;
    }
  }
}
