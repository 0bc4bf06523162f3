using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using MultilingualText = Siemens.Automation.Basics.MultilingualText;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    ///<summary>
    ///Represents the attributes of an alarm supporting language module.
    ///</summary>
    public class AlarmSupportingLanguageModuleAttributesOpns
    {
        ///<summary>
        ///Defines the programming language of an alarm supporting language module.
        ///</summary>
        public Lang.BlockHandling.DOLExternal.ProgrammingLanguage ProgrammingLanguage { get; set; }

        /// <summary>
        /// The attribute value is passed to ProgrammingLanguageMapper.Map as read, even when it is
        /// missing and therefore null.
        /// </summary>
        public static AlarmSupportingLanguageModuleAttributesOpns Import(XmlReader xmlReader, string parentUId)
        {
            if(xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            AlarmSupportingLanguageModuleAttributesOpns newAlarmSupportingLanguageModuleAttributes = new AlarmSupportingLanguageModuleAttributesOpns();
            String programmingLanguageValue = xmlReader.GetAttribute("ProgrammingLanguage");
            newAlarmSupportingLanguageModuleAttributes.ProgrammingLanguage = ProgrammingLanguageMapper.Map(programmingLanguageValue, parentUId);
            return newAlarmSupportingLanguageModuleAttributes;
        }

        public static AlarmSupportingLanguageModuleAttributesOpns Fill(Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            AlarmSupportingLanguageModuleAttributesOpns alarmSupportingLanguageModuleAttributes = new AlarmSupportingLanguageModuleAttributesOpns();
            alarmSupportingLanguageModuleAttributes.ProgrammingLanguage = language;
            return alarmSupportingLanguageModuleAttributes;
        }

        ///<summary>
        ///Exports the attributes of an alarm supporting language module into a XML.
        ///</summary>
        ///<param name="writer">XML writer to write the element into.</param>
        ///<param name="flags">CompileUnitExportFlags to define export settings.</param>
        ///<param name="attributes">Alarm supporting language module attributes to be exported.</param>
        ///<param name="language">Programming language of the language module.</param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, AlarmSupportingLanguageModuleAttributesOpns attributes, Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown)
        {
            if(writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if(attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            // Always writes ProgrammingLanguage from the stored attributes. The language parameter
            // is not used here.
            writer.WriteAttributeString("ProgrammingLanguage", ProgrammingLanguageMapper.Map(attributes.ProgrammingLanguage));
        }
    }
}
