/*
 * Reads and writes an instruction's XML element for an OPENNESS instruction object, extending the
 * V14SP1 logic with stricter checks on order and content. Export checks the object's type and
 * hands off to InstructionOpns.Export with the object's own language. Import unboxes extraParams
 * as an access count and sets the language. It then reads the attributes and walks the child
 * elements: call-info children go to CallInfoOpns.ImportCallInfoContent, and TemplateValue
 * children become TemplateValueOpns entries. Local flags enforce the order of the children.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  internal class OtherLanguageInstructionLogicV15 : OtherLanguageInstructionLogicV14SP1
  {
    public override void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
    {
      if (opns == null)
      {
        throw new ArgumentNullException("opns");
      }
      else if (!(opns is InstructionOpns))
      {
        throw new ArgumentException("opns is not InstructionOpns", "opns");
      }

      InstructionOpns instruction = (InstructionOpns)opns;

      // Exports with the language that opns reports.
      InstructionOpns.Export(xmlWriter, flags, instruction, instruction.Language);
    }

    public override void Import(
            IOpnsClass opns,
            XmlReader xmlReader,
            ProgrammingLanguage language,
            string parentUId,
            object extraParams
          )
    {
      if (opns == null)
      {
        throw new ArgumentNullException("opns");
      }
      else if (!(opns is InstructionOpns))
      {
        throw new ArgumentException("opns is not InstructionOpns", "opns");
      }

      if (xmlReader == null)
      {
        throw new ArgumentNullException("xmlReader");
      }

      // extraParams must hold a boxed int; null or any other type makes this unboxing throw.
      int accessCount = (int)extraParams;

      InstructionOpns instruction = (InstructionOpns)opns;

      // The language argument, not the language already on opns, is what ends up stored on the
      // instruction.
      Import(instruction, xmlReader, parentUId, accessCount, language);
    }

    public static void Import(InstructionOpns instruction, XmlReader xmlReader, string parentUId, int accessCount, ProgrammingLanguage language)
    {
      if (xmlReader == null)
      {
        throw new ArgumentNullException("xmlReader");
      }

      // Set before the name check below, which reads instruction.Language.
      instruction.Language = language;

      instruction.Attributes = InstructionAttributesOpns.ImportWithInstance(xmlReader, parentUId);

      // When the instruction has its own UID, that UID replaces the parent UID in every later
      // error and child import; for example, UId 21 makes child errors report "21".
      if (instruction.Attributes.IsUIdDefined)
      {
        parentUId = instruction.Attributes.UId.ToString();
      }

      // instruction does not have name attribute
      if (!((InstructionAttributesOpns)instruction.Attributes).IsNameDefined && instruction.Language != ProgrammingLanguage.UNIFIED_BRIVOBEX)
      {
        // An instruction without a Name is accepted only for UNIFIED_BRIVOBEX.
        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", "Instruction", parentUId);
      }

      var importcomplete = false;

      bool importedCallInfo = false;

      // The flags enforce these rules: Token at most once; Instance at most once and never after a
      // Parameter; Comment, LineComment and TemplateValue never after a Parameter; TemplateValue
      // also never after an Instance.
      bool paramterImported = false;
      bool instanceImported = false;
      bool tokenImported = false;
      // Child parsing is skipped only when the reader sits on an empty element named Instruction.
      if (!xmlReader.IsEmptyElement || (xmlReader.Name != "Instruction"))
      {
        do
        {
          // Reset on every pass, so that the loop calls Read unless a call-info child was just
          // imported and Skip already moved the reader on.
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
              {
                XmlReader subReader = xmlReader.ReadSubtree();

                subReader.MoveToContent();

                // xmlReader.Name here is still the child's element name, so these checks see which
                // tag is being read.
                if (xmlReader.Name == "Token")
                {
                  if (tokenImported)
                  {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", subReader.Name, parentUId);
                  }
                  tokenImported = true;
                }

                if (xmlReader.Name == "Instance")
                {
                  if (paramterImported || instanceImported)
                  {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", subReader.Name, parentUId);
                  }
                  instanceImported = true;
                }
                if (xmlReader.Name == "Comment" || xmlReader.Name == "LineComment")
                {
                  if (paramterImported)
                  {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", subReader.Name, parentUId);
                  }
                }
                if (xmlReader.Name == "Parameter")
                {
                  paramterImported = true;
                }

                importcomplete =
                        CallInfoOpns.ImportCallInfoContent(instruction, subReader, parentUId, accessCount, language);

                // Any child that the call-info import does not accept fails the whole instruction
                // import.
                if (!importcomplete)
                {
                  throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", subReader.Name, parentUId);
                }


                // Due to wrong implementation of CallInfoOpns, it reads supposedly the whole subTree, even in the case of InstructionOpns.
                // So it is necessary to skip all now the having reading the whole subtree
                xmlReader.Skip();

                importedCallInfo = true;
                break;
              }
              case "TemplateValue":
              {
                if (paramterImported || instanceImported)
                {
                  throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
                }

                if (!instruction.IsTemplateValueListDefined)
                {
                  instruction.TemplateValueList = new System.Collections.Generic.List<TemplateValueOpns>();
                  instruction.IsTemplateValueListDefined = true;
                }


                ICalculateInterface logic = new TemplateValueOpnsLogicV15();
                // The V15 template-value logic is the default; the V14SP1 logic is used when the
                // reader reports the V1 schema.
                if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                {
                  logic = new TemplateValueOpnsLogicV14SP1();
                }

                TemplateValueOpns templateValue = new TemplateValueOpns(logic, xmlReader, language, parentUId);

                instruction.TemplateValueList.Add(templateValue);
                importedCallInfo = true;
                break;
              }
            }
          }
        }
        while (importcomplete || xmlReader.Read());

        // A non-empty Instruction element with no recognized child is rejected.
        if (!importedCallInfo)
        {
          throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
        }
      }
    }
  }
}
