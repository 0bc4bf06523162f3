using System;
using System.Collections.Generic;
using System.Linq;
using StructureControl = Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements.IAlarmSupportingLanguageModule;
using System.Xml;
using Siemens.Automation.CommonServices;
using MultilingualText = Siemens.Automation.Basics.MultilingualText;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    ///<summary>
    ///Represents an alarm supporting language module.
    ///</summary>
    public class AlarmSupportingLanguageModuleOpns
    {
        ///<summary>
        ///Represents the attributes of an alarm supporting language module.
        ///</summary>
        public AlarmSupportingLanguageModuleAttributesOpns Attributes { get; set; }

        ///<summary>
        ///Represents the type of an alarm supporting language module.
        ///</summary>
        public AlarmSupportingLanguageModuleType Type { get; set; }

        ///<summary>
        ///Defines the title of an alarm supporting language module.
        ///</summary>
        public TitleOpns Title { get; set; }

        ///<summary>
        ///Defines if a title is defined. Title is defined if IsTitleDefined returns true, otherwise false.
        ///</summary>
        public Boolean IsTitleDefined { get; set; }

        ///<summary>
        ///Defines the alarm text of an alarm supporting language module.
        ///</summary>
        public AlarmTextOpns AlarmText { get; set; }

        ///<summary>
        ///Defines if a alarm text is defined. Alarm text is defined if IsAlarmTextDefined returns true, otherwise false.
        ///</summary>
        public Boolean IsAlarmTextDefined { get; set; }

        internal FlgNetOpnsImpl FlgNet { get; set; }
        ///<summary>
        ///Defines if a flgNet is defined. FlgNet is defined if IsFlgNetDefined returns true, otherwise false.
        ///</summary>
        public Boolean IsFlgNetDefined { get; set; }

        /// <summary>
        /// The element name itself selects the module type, so only names that parse as
        /// AlarmSupportingLanguageModuleType are accepted, and anything else raises
        /// NotSupportedTagOrAttr.
        /// </summary>
        internal static AlarmSupportingLanguageModuleOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            AlarmSupportingLanguageModuleOpns newAlarmSupportingLanguageModule = new AlarmSupportingLanguageModuleOpns();
            AlarmSupportingLanguageModuleType alarmSupportingLanguageModuleType;
            // Enum.TryParse without ignoreCase is case-sensitive here, and it also accepts numeric
            // strings.
            if(!Enum.TryParse<AlarmSupportingLanguageModuleType>(xmlReader.Name, out alarmSupportingLanguageModuleType))
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
            }
            newAlarmSupportingLanguageModule.Type = alarmSupportingLanguageModuleType;
            // Attributes are read while the reader is still on the start element, before Read
            // moves it to the children.
            newAlarmSupportingLanguageModule.Attributes = AlarmSupportingLanguageModuleAttributesOpns.Import(xmlReader, parentUId);
            xmlReader.Read();
            // Children are checked in a fixed order of Title, AlarmText, then FlgNet; a child out
            // of that order is not read.
            if (xmlReader.Name == "Title")
            {
                // An empty Title or AlarmText element is skipped and leaves its Defined flag
                // false.
                if (!xmlReader.IsEmptyElement)
                {
                    var subTreeReader = xmlReader.ReadSubtree();
                    subTreeReader.MoveToContent();
                    newAlarmSupportingLanguageModule.Title = TitleOpns.Import(subTreeReader, parentUId);
                    newAlarmSupportingLanguageModule.IsTitleDefined = true;
                }
                xmlReader.Skip();
            }
            if (xmlReader.Name == "AlarmText")
            {
                if (!xmlReader.IsEmptyElement)
                {
                    var subTreeReader = xmlReader.ReadSubtree();
                    subTreeReader.MoveToContent();
                    newAlarmSupportingLanguageModule.AlarmText = AlarmTextOpns.Import(subTreeReader, parentUId);
                    newAlarmSupportingLanguageModule.IsAlarmTextDefined = true;
                }
                xmlReader.Skip();
            }
            // The NodeType check keeps an end tag named FlgNet from matching.
            if(xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "FlgNet")
            {
                // A FlgNet is only allowed when the module's ProgrammingLanguage attribute names a
                // KOP/FUP language, so the attributes must be imported first.
                if(!OpnsStaticHelper2.IsKopFupImport(newAlarmSupportingLanguageModule.Attributes.ProgrammingLanguage))
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_InvalidAttributeValue", alarmSupportingLanguageModuleType.ToString(), alarmSupportingLanguageModuleType.ToString() + "s", newAlarmSupportingLanguageModule.Attributes.ProgrammingLanguage.ToString(), "ProgrammingLanguage", parentUId);
                }
                var subTreeReader = xmlReader.ReadSubtree();
                subTreeReader.MoveToContent();
                // UId checking is switched on only around the FlgNet import and switched off
                // afterwards, also when the import throws.
                GeneralAttributesOpns.IsUidCheckEnabled = true;
                try
                {
                    FlgNetOpnsImpl flgNet = new FlgNetOpnsImpl();
                    flgNet.ImportFromOpnsXml(subTreeReader, parentUId, Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown);
                    newAlarmSupportingLanguageModule.FlgNet = flgNet;
                    newAlarmSupportingLanguageModule.IsFlgNetDefined = true;
                    xmlReader.Skip();
                }
                finally
                {
                    GeneralAttributesOpns.IsUidCheckEnabled = false;
                }
            }
            return newAlarmSupportingLanguageModule;
        }

        /// <summary>
        /// Reads every following node until the reader ends, and treats each element node as a
        /// module element whose name must parse as a module type.
        /// </summary>
        internal static IList<AlarmSupportingLanguageModuleOpns> ImportList(XmlReader xmlReader, string parentUId)
        {
            IList<AlarmSupportingLanguageModuleOpns> list = new List<AlarmSupportingLanguageModuleOpns>();
            while (xmlReader.Read())
            {
                while (xmlReader.NodeType == XmlNodeType.Element)
                {
                    var subTreeReader = xmlReader.ReadSubtree();
                    subTreeReader.MoveToContent();
                    list.Add(Import(subTreeReader, parentUId));
                    xmlReader.Skip();
                }
            }
            return list;
        }

        ///<summary>
        ///Exports an alarm supporting language module and their child openness elements into a Xml file.
        ///</summary>
        ///<param name="writer">Xml Writer to write the alarm supporting language module and their child openness elements.</param>
        ///<param name="flags">CompileUnitExportFlags to define export settings.</param>
        ///<param name="alarmSupportingLanguageModule">The alarm supporting language module to export.</param>
        ///<param name="language">The programming language of the alarm supporting language module.</param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, AlarmSupportingLanguageModuleOpns alarmSupportingLanguageModule, Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown)
        {
            if(writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if(alarmSupportingLanguageModule == null)
            {
                throw new ArgumentNullException("alarmSupportingLanguageModule");
            }
            // For any Type other than Supervision or Interlock, xmlName stays null and reaches
            // WriteStartElement.
            String xmlName = null;
            switch (alarmSupportingLanguageModule.Type)
            {
                case AlarmSupportingLanguageModuleType.Supervision:
                    xmlName = "Supervision";
                    break;

                case AlarmSupportingLanguageModuleType.Interlock:
                    xmlName = "Interlock";
                    break;
            }
            // Export order matches Import: attributes first, then Title, AlarmText and FlgNet, so
            // the output can be read back.
            writer.WriteStartElement(xmlName);
            //Export specific Attributes
            AlarmSupportingLanguageModuleAttributesOpns.Export(writer, flags, alarmSupportingLanguageModule.Attributes, language);
            //Export Title
            if (alarmSupportingLanguageModule.IsTitleDefined)
            {
                TitleOpns.Export(writer, flags, alarmSupportingLanguageModule.Title);
            }
            //Export AlarmText
            if (alarmSupportingLanguageModule.IsAlarmTextDefined)
            {
                AlarmTextOpns.Export(writer, flags, alarmSupportingLanguageModule.AlarmText);
            }
            //Export FlgNet
            if (alarmSupportingLanguageModule.IsFlgNetDefined)
            {
                // The last argument is false for every FlgNet written from a module.
                alarmSupportingLanguageModule.FlgNet.ExportToOpnsXml(writer, flags, language, false);
            }
            writer.WriteEndElement();
        }

        ///<summary>
        ///Exports a list of alarm supporting language modules and their child openness elements into a Xml file.
        ///</summary>
        ///<param name="writer">Xml Writer to write the alarm supporting language modules and their child openness elements.</param>
        ///<param name="flags">CompileUnitExportFlags to define export settings.</param>
        ///<param name="alarmSupportingLanguageModules">The list of alarm supporting language modules to export.</param>
        ///<param name="language">The programming language of the alarm supporting language module.</param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, IList<AlarmSupportingLanguageModuleOpns> alarmSupportingLanguageModules, Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (alarmSupportingLanguageModules == null)
            {
                throw new ArgumentNullException("alarmSupportingLanguageModules");
            }
            foreach(var alarmSupportingLanguageModule in alarmSupportingLanguageModules)
            {
                Export(writer, flags, alarmSupportingLanguageModule, language);
            }
        }

        ///<summary>
        ///Creates an Alarm Supporting Language Module form given opns object.
        ///</summary>
        ///<param name="alarmSupportingLanguageModul">Alarm supporting language module that has to be filled.</param>
        ///<param name="alarmSupportingLanguageModulOpns">Opns object that should be translated into the alarm supporting language module.</param>
        ///<param name="parentUId">UId of the parent.</param>
        ///<param name="language">Language of the compile unit.</param>
        public static void Create(StructureControl alarmSupportingLanguageModul, AlarmSupportingLanguageModuleOpns alarmSupportingLanguageModulOpns, string parentUId, Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown)
        {
            // Copies only the parts whose Defined flags are set onto an existing domain module,
            // and leaves its other parts unchanged.
            if (alarmSupportingLanguageModul == null)
            {
                throw new ArgumentNullException("alarmSupportingLanguageModul");
            }
            if (alarmSupportingLanguageModulOpns == null)
            {
                throw new ArgumentNullException("alarmSupportingLanguageModulOpns");
            }
            if(alarmSupportingLanguageModulOpns.IsTitleDefined)
            {
                alarmSupportingLanguageModul.Title = MultiLanguageTextOpns.Create(alarmSupportingLanguageModulOpns.Title.CommentT.MultiLanguageTextList, parentUId);
            }

            if(alarmSupportingLanguageModulOpns.IsAlarmTextDefined)
            {
                alarmSupportingLanguageModul.AlarmText = AlarmTextOpns.Create(alarmSupportingLanguageModulOpns.AlarmText, parentUId);
            }

            if (alarmSupportingLanguageModulOpns.IsFlgNetDefined )
            {
                var languageModule = alarmSupportingLanguageModul.LanguageModule;
                // The network is written into the compile unit of the target module's
                // LanguageModule, using that module's refID and uID.
                alarmSupportingLanguageModulOpns.FlgNet.ExportToCompileUnit(languageModule.CompileUnit, languageModule.refID, languageModule.uID);
            }
        }

        public static AlarmSupportingLanguageModuleOpns Fill(StructureControl alarmSupportingLanguageModule, AlarmSupportingLanguageModuleType type, Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown)
        {
            if (alarmSupportingLanguageModule == null)
            {
                throw new ArgumentNullException("alarmSupportingLanguageModule");
            }
            AlarmSupportingLanguageModuleOpns alarmSupportingLanguageModuleOpns = new AlarmSupportingLanguageModuleOpns();
            alarmSupportingLanguageModuleOpns.Type = type;
            // LanguageModule is used here before the null check below, so a null LanguageModule
            // throws at this line.
            alarmSupportingLanguageModuleOpns.Attributes = AlarmSupportingLanguageModuleAttributesOpns.Fill(alarmSupportingLanguageModule.LanguageModule.CompileUnit.ProgrammingLanguage);

            if (alarmSupportingLanguageModule.Title != null && alarmSupportingLanguageModule.Title.Count > 0)
            {
                alarmSupportingLanguageModuleOpns.Title = TitleOpns.Fill(alarmSupportingLanguageModule.Title, language);
                // A non-empty source title still counts as undefined unless the filled comment
                // reports a defined text list.
                alarmSupportingLanguageModuleOpns.IsTitleDefined = alarmSupportingLanguageModuleOpns.Title.CommentT.IsMultiLanguageTexListDefined;
            }
            if (alarmSupportingLanguageModule.AlarmText != null && alarmSupportingLanguageModule.AlarmText.Count > 0)
            {
                alarmSupportingLanguageModuleOpns.AlarmText = AlarmTextOpns.Fill(alarmSupportingLanguageModule.AlarmText, language);
                alarmSupportingLanguageModuleOpns.IsAlarmTextDefined = alarmSupportingLanguageModuleOpns.AlarmText.MultiLanguageTexts.Count > 0;
            }
            if (alarmSupportingLanguageModule.LanguageModule != null)
            {
                var graphSequenceNetwork = alarmSupportingLanguageModule.LanguageModule;
                // A FlgNet is only built for a KOP/FUP compile unit that is not empty. Other
                // languages and empty networks leave IsFlgNetDefined false.
                if (OpnsStaticHelper2.IsKopFup(graphSequenceNetwork.CompileUnit.ProgrammingLanguage) && !graphSequenceNetwork.CompileUnit.IsEmpty)
                {
                    var flgNet = new FlgNetOpnsImpl();
                    flgNet.ImportFromCompileUnit(graphSequenceNetwork.CompileUnit);
                    alarmSupportingLanguageModuleOpns.FlgNet = flgNet;
                    alarmSupportingLanguageModuleOpns.IsFlgNetDefined = true;
                }
            }
            return alarmSupportingLanguageModuleOpns;
        }

        /// <summary>
        /// A null list returns null rather than an empty list, and callers must handle that.
        /// </summary>
        public static IList<AlarmSupportingLanguageModuleOpns> Fill(IList<StructureControl> alarmSupportingLanguageModules, AlarmSupportingLanguageModuleType type, Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown)
        {
            if (alarmSupportingLanguageModules == null)
            {
                return null;
            }

            IList<AlarmSupportingLanguageModuleOpns> alarmSupportingLanguageModuleList = new List<AlarmSupportingLanguageModuleOpns>();
            foreach (StructureControl alarmSupportingLanguageModule in alarmSupportingLanguageModules)
            {
                alarmSupportingLanguageModuleList.Add(Fill(alarmSupportingLanguageModule, type, language));
            }
            return alarmSupportingLanguageModuleList;
        }
    }
}
