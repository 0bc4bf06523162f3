/*
 * Imports and exports a TemplateValue element, which carries attributes and a text value. Import
 * reads the attributes and requires a UId for BRIVOBEX. It then requires non-empty text, and for
 * Instruction templates the text must be an integer from 0 to 2048. The V15 logic also rejects
 * child elements after the text. Export writes the element with its attributes and value and
 * refuses an empty value before writing anything.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    internal class TemplateValueOpnsLogicV15 : TemplateValueOpnsLogicV14SP1
    {

        /// <summary>
        /// Turns on the child check. Unlike the base Import, it does not set opns.Language and
        /// leaves the null checks to the static Import.
        /// </summary>
        public override void Import(IOpnsClass opns, System.Xml.XmlReader xmlReader, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language, string parentUId, object extraParams)
        {
            TemplateValueOpnsLogicV14SP1.Import((TemplateValueOpns)opns, xmlReader, language, isChildCheckEnabled: true, parentUId: parentUId);
        }
    }


    internal class TemplateValueOpnsLogicV14SP1 : ICalculateInterface
    {
        public virtual void Export(IOpnsClass opns, System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            // The operand's own Language is passed along.
            TemplateValueOpnsLogicV14SP1.ExportV14SP1(xmlWriter, flags, (TemplateValueOpns)opns, opns.Language);
        }


        /// <summary>
        /// Language is stored only after the import has succeeded.
        /// </summary>
        public virtual void Import(IOpnsClass opns, System.Xml.XmlReader xmlReader, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if ((xmlReader == null))
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            if (opns == null)
            {
                throw new System.ArgumentNullException("opns");
            }

            TemplateValueOpnsLogicV14SP1.Import((TemplateValueOpns)opns, xmlReader, language, false, parentUId);
            opns.Language = language;
        }

        protected static void Import(TemplateValueOpns templateValue, System.Xml.XmlReader xmlReader,
            Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language, bool isChildCheckEnabled, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            if (templateValue == null)
            {
                throw new System.ArgumentNullException("templateValue");
            }

            templateValue.Attributes = new TemplateValueAttributesOpns(xmlReader, parentUId);
            if (templateValue.Attributes.IsUIdDefined)
            {
                // From here on, the element's own UId is used in feedback instead of the parent's.
                parentUId = templateValue.Attributes.UId.ToString();
            }

            // In BRIVOBEX every TemplateValue needs a UId. Feedback is raised with the parent's UId,
            // because the element does not have one of its own.
            if (language == ProgrammingLanguage.BRIVOBEX && !templateValue.Attributes.IsUIdDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute",
                new Siemens.Automation.Basics.MultilingualText[]{
                    "UId"
                    , "TemplateValue"
                , parentUId});
            }

            // Reads the text content up to the next markup. An empty element, or one whose first
            // content is a child element, yields an empty value and raises feedback.
            string value = xmlReader.ReadString();

            if (string.IsNullOrEmpty(value))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingValue",
                new Siemens.Automation.Basics.MultilingualText[]{
                    "TemplateValue"
                , parentUId});
            }

            // ReadString leaves the reader on the next markup. A start element there means a child
            // follows the text.
            if (isChildCheckEnabled && xmlReader.IsStartElement())
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr",
                new Siemens.Automation.Basics.MultilingualText[]{
                    "TemplateValue"
                , parentUId});
            }

            // Only Instruction templates are range-checked, over 0 to 2048 inclusive: "2048"
            // passes, while "2049", "-1" or "abc" fail. STL reports the failure as an Instruction
            // cardinality; other languages report it as a Part value.
            if (((TemplateValueAttributesOpns)templateValue.Attributes).Type == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType.Instruction)
            {
                int cardinality;
                if (Int32.TryParse(value, out cardinality))
                {
                    if (cardinality > 2048 || cardinality < 0)
                    {
                        if (language == ProgrammingLanguage.STL)
                        {
                            throw new UserException("FeedbackOpenness", "Opns_Fbk_InvalidAttributeValue",
                            new System.Collections.Generic.List<Siemens.Automation.Basics.MultilingualText>(){
                    "TemplateValue"
                    , "Instruction"
                    , value
                    , "Cardinality"
                , parentUId}.ToArray());
                        }
                        else
                        {
                            throw new UserException("FeedbackOpenness", "Opns_Fbk_InvalidAttributeValue",
                            new System.Collections.Generic.List<Siemens.Automation.Basics.MultilingualText>(){
                    "TemplateValue"
                    , "Part"
                    , value
                    , "Value"
                , parentUId}.ToArray());
                        }
                    }
                }
                else
                {
                    if (language == ProgrammingLanguage.STL)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_InvalidAttributeValue",
                        new System.Collections.Generic.List<Siemens.Automation.Basics.MultilingualText>(){
                "TemplateValue"
                , "Instruction"
                , value
                , "Cardinality"
            , parentUId}.ToArray());
                    }
                    else
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_InvalidAttributeValue",
                        new System.Collections.Generic.List<Siemens.Automation.Basics.MultilingualText>(){
                "TemplateValue"
                , "Part"
                , value
                , "Value"
            , parentUId}.ToArray());
                    }
                }
            }

            // The value is stored only after all checks have passed, so a failed import leaves the
            // previous value.
            templateValue.Value = value;
        }

        private static void ExportV14SP1(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags, TemplateValueOpns templateValueOpns, ProgrammingLanguage language = default(ProgrammingLanguage))
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (templateValueOpns == null)
            {
                throw new System.ArgumentNullException("templateValueOpns");
            }

            // Checked before WriteStartElement, so a failure leaves no partly written element.
            if (string.IsNullOrEmpty(templateValueOpns.Value))
            {
                throw new System.ArgumentException("The value for template parameter is mandatory.");
            }

            xmlWriter.WriteStartElement("TemplateValue");

            TemplateValueAttributesOpns.Export(xmlWriter, (TemplateValueAttributesOpns)templateValueOpns.Attributes);

            xmlWriter.WriteValue(templateValueOpns.Value);

            xmlWriter.WriteEndElement();
        }
    }
}
