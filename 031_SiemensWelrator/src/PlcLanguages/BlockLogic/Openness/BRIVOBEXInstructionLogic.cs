/*
 * Turns an Instruction element into its text form and appends it to a StringBuilder.
 * ImportBRIVOBEX reads the instruction attributes, rejects a Version attribute, and checks that a
 * named instruction is either a built-in function or a valid call type in the current block. It
 * then walks the children: common items and nameless and named parameters go to a temporary
 * buffer, and at most one TemplateValue is kept. After the loop it rejects disallowed parameter
 * mixes, writes the instruction name (or the name and a raw template value joined by an
 * underscore), then the buffered text.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    internal class BRIVOBEXInstructionLogic : ICalculateInterface
    {
        public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // The cast requires an InstructionOpns, which the shared exporter writes under the
            // Instruction tag.
            StructuredOpnsClass.Export(TagEnumOpns.Instruction, null, xmlWriter, flags, (InstructionOpns)opns);
        }

        public void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language = default(ProgrammingLanguage), string parentUId = "", object extraParams = null)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // For BRIVOBEX this entry point throws, and the static ImportBRIVOBEX handles that
            // language; other languages return without reading.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
        }

        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport brivobexSupport, OpnsOperandScope scope, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // The attributes come from the current element; a missing UId is reported against the
            // parent's UId, since the instruction has none.
            InstructionAttributesOpns instructionAttributesOpns = InstructionAttributesOpns.ImportWithInstance(xmlReader, parentUId);

            if (!instructionAttributesOpns.IsUIdDefined)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Openness_FeedBack_MissingAttribute,
                       "UId",
                       "Instruction",
                       parentUId);
            }

            parentUId = instructionAttributesOpns.UId.ToString();

            // GeneralOpns.Block is the block against which the instruction name and any template
            // value are checked.
            IBlock block = GeneralOpns.Block;

            if (instructionAttributesOpns.IsVersionDefined)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                       "Version",
                       parentUId);
            }

            Automation.ObjectFrame.ICoreObject instructionObject = null;

            // The check runs only when Name is given. A built-in function short-circuits the
            // DataTypeOpns lookup, so instructionObject stays null and the template value check
            // after the loop is skipped.
            if (instructionAttributesOpns.IsNameDefined && !brivobexSupport.IsBuiltInFunction(instructionAttributesOpns.Name) &&
                !DataTypeOpns.IsValid(instructionAttributesOpns.Name, block, OpnsOperandScope.Call, out instructionObject))
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Openness_FeedBack_InstructionNotFoundWithoutVersion,
                       instructionAttributesOpns.Name,
                            parentUId);
            }

            // Parameter text is collected in sbTemp so that the instruction name, which may depend
            // on a TemplateValue found among the children, can be written first.
            StringBuilder sbTemp = new StringBuilder();
            StringBuilder sbTempParaName = new StringBuilder();
            bool isNonFormalizedNamedParaDefined = false;
            bool isFormalizedNamedParaDefined = false;
            bool isNonFormalizedNamelessParaDefined = false;
            TemplateValueOpns templateValueOpns = null;
            bool isTemplateValueOpnsProcessed = false;
            bool processed = false;

            // After a handled element has been consumed with Skip, the reader already stands on
            // the next node, so Read is bypassed for one pass.
            while (processed || xmlReader.Read())
            {
                processed = false;
                if (xmlReader.IsStartElement())
                {
                    processed = StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX(sbTemp, xmlReader, brivobexSupport, parentUId);

                    if (!processed)
                    {
                        switch (xmlReader.Name)
                        {
                            case TagEnumOpns.NamelessParameter:
                                XmlReader namelessXmlReaderSubTree = xmlReader.ReadSubtree();
                                namelessXmlReaderSubTree.MoveToContent();
                                // sbTempParaName is cleared for each parameter so its content
                                // shows whether this parameter produced text; empty output is
                                // neither appended nor counted.
                                sbTempParaName.Clear();
                                NamelessParameterOpns.ImportBRIVOBEX(sbTempParaName, namelessXmlReaderSubTree, brivobexSupport, parentUId);
                                if (!string.IsNullOrEmpty(sbTempParaName.ToString()))
                                {
                                    isNonFormalizedNamelessParaDefined = true;
                                    sbTemp.Append(sbTempParaName);
                                }

                                xmlReader.Skip();
                                processed = true;
                                break;
                            case TagEnumOpns.Parameter:
                                XmlReader namedXmlReaderSubTree = xmlReader.ReadSubtree();
                                namedXmlReaderSubTree.MoveToContent();
                                sbTempParaName.Clear();

                                string parameterName = ParameterOpns.ImportBRIVOBEXParameter(sbTempParaName, namedXmlReaderSubTree, brivobexSupport, parentUId);
                                if (!string.IsNullOrEmpty(sbTempParaName.ToString()))
                                {
                                    isFormalizedNamedParaDefined = true;
                                    sbTemp.Append(sbTempParaName);
                                    // EN and ENO mark a named parameter that permits nameless
                                    // parameters alongside; see the check after the loop.
                                    if (parameterName == "ENO" || parameterName == "EN")
                                    {
                                        isNonFormalizedNamedParaDefined = true;
                                    }
                                }

                                xmlReader.Skip();
                                processed = true;
                                break;
                            case TagEnumOpns.TemplateValue:
                                // Only the first TemplateValue is accepted, and a second one
                                // throws.
                                if (!isTemplateValueOpnsProcessed)
                                {
                                    isTemplateValueOpnsProcessed = true;
                                    XmlReader templateValueXmlReaderSubTree = xmlReader.ReadSubtree();
                                    templateValueXmlReaderSubTree.MoveToContent();

                                    ICalculateInterface templatePValueOpnsLogic = new TemplateValueOpnsLogicV15();
                                    // The template logic is chosen from the schema version of the
                                    // current element: V1 uses TemplateValueOpnsLogicV14SP1, and
                                    // any other version keeps TemplateValueOpnsLogicV15.
                                    if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                                    {
                                        templatePValueOpnsLogic = new TemplateValueOpnsLogicV14SP1();
                                    }

                                    templateValueOpns = new TemplateValueOpns(templatePValueOpnsLogic, xmlReader, ProgrammingLanguage.BRIVOBEX, parentUId);
                                    xmlReader.Skip();
                                    processed = true;
                                }
                                else
                                {
                                    throw new UserException(
                                               FeedBackOpenness.LocalizationContext,
                                               FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                                               xmlReader.Name,
                                               parentUId);
                                }

                                break;
                        }
                    }

                    if (!processed)
                    {
                        throw new UserException(
                               FeedBackOpenness.LocalizationContext,
                               FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                               xmlReader.Name,
                               parentUId);
                    }
                }
            }

            // Named and nameless parameters may be mixed only if a named one is EN or ENO. For
            // example, a nameless parameter with a named parameter other than EN or ENO throws,
            // while a nameless parameter with a named EN passes.
            if (isFormalizedNamedParaDefined && isNonFormalizedNamelessParaDefined && !isNonFormalizedNamedParaDefined)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Opns_Fbk_NotSupportedNodeCombination,
                       "NamelessParameter",
                       "Parameter",
                       parentUId);
            }

            // Without a TemplateValue the name alone is written. A Raw template joins name and
            // value with an underscore, so name MAX with value Int gives MAX_Int, and any other
            // template type is rejected.
            if (templateValueOpns == null)
            {
                sb.Append(instructionAttributesOpns.Name);
            }
            else if (((TemplateValueAttributesOpns)templateValueOpns.Attributes).Type == TemplateType.Raw)
            {
                // The template value is checked against the block only when the earlier lookup
                // resolved the name to an object.
                if (instructionObject != null)
                {
                    DataTypeOpns.IsValidTemplateValueOrThrow(instructionObject, templateValueOpns, GeneralOpns.Block);
                }

                string formattedString = "{0}_{1}";
                string user_Defined_Type = string.Format(formattedString, instructionAttributesOpns.Name, templateValueOpns.Value);
                sb.Append(user_Defined_Type);
            }
            else
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                       "TemplateValue",
                       templateValueOpns.Attributes.UId.ToString());
            }

            // The buffered parameter and common-item text always follows the instruction name.
            sb.Append(sbTemp);
        }
    }
}
