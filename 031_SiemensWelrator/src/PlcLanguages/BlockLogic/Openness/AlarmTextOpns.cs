/*
 * Wraps a list of multi-language alarm texts and moves it between an AlarmText XML element, the
 * holder, and a culture-to-text dictionary. Import and Export handle the XML side by delegating
 * each entry to MultiLanguageTextOpns. Create and Fill convert between the list and the
 * IDictionary<CultureInfo, string> used by the alarm settings model. The list is built only by
 * Import or the dictionary Fill; the parameterless Fill leaves it null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.UserInterfaceLogic;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class AlarmTextOpns
    {
        #region Fields

        private IList<MultiLanguageTextOpns> m_MultiLanguageTexts;

        #endregion

        #region Properties

        public IList<MultiLanguageTextOpns> MultiLanguageTexts
        {
            get { return m_MultiLanguageTexts; }
            set { m_MultiLanguageTexts = value; }
        }

        #endregion

        #region Public Methods

        [OpnsImportContract("FeedbackOpenness", 1, 1)]
        public static AlarmTextOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            AlarmTextOpns alarmTextOpns = new AlarmTextOpns();
            // The reader must already be on the AlarmText start element; any other current node is
            // refused with a NotSupportedNode error.
            if (xmlReader.Name != "AlarmText")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", xmlReader.Name, parentUId);
            }

            // Read steps into the element's content so the list import starts at the first child;
            // the texts are always imported with ProgramBlocks as the language, whatever language
            // the caller works in.
            xmlReader.Read();
            alarmTextOpns.MultiLanguageTexts = MultiLanguageTextOpns.ImportMultiLanguageTextList(xmlReader, ProgrammingLanguage.ProgramBlocks, parentUId);
            return alarmTextOpns;
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        /// <exception cref="System.ArgumentNullException">Third parameter is null</exception>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, AlarmTextOpns alarmText)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (alarmText == null)
            {
                throw new ArgumentNullException("alarmText");
            }

            writer.WriteStartElement("AlarmText");
            // Each entry writes itself inside the AlarmText element; the list has to be set
            // beforehand, because nothing here substitutes an empty list for an unset one.
            foreach (MultiLanguageTextOpns multiLanguageTextOpns in alarmText.MultiLanguageTexts)
            {
                multiLanguageTextOpns.Export(writer, flags);
            }

            writer.WriteEndElement();
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        public static IDictionary<CultureInfo, string> Create(AlarmTextOpns alarmTextOpns, string parentUId)
        {
            if (alarmTextOpns == null)
            {
                throw new ArgumentNullException("alarmTextOpns");
            }

            // The dictionary is built entirely by MultiLanguageTextOpns.Create from the list, with
            // parentUId passed on for its error messages.
            return MultiLanguageTextOpns.Create(alarmTextOpns.MultiLanguageTexts, parentUId);
        }

        /// <summary>
        /// Returns a holder whose MultiLanguageTexts is still null.
        /// </summary>
        public static AlarmTextOpns Fill()
        {
            AlarmTextOpns alarmTextOpns = new AlarmTextOpns();

            return alarmTextOpns;
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        internal static AlarmTextOpns Fill(IDictionary<CultureInfo, string> alarm, ProgrammingLanguage language = ProgrammingLanguage.Sfc)
        {
            if (alarm == null)
            {
                throw new ArgumentNullException("alarm");
            }

            AlarmTextOpns alarmTextOpns = new AlarmTextOpns();

            // The language defaults to Sfc, which is what AlarmSettingsTOpns.Fill relies on
            // because it passes none.
            alarmTextOpns.MultiLanguageTexts = MultiLanguageTextOpns.Fill(alarm, language, null);
            return alarmTextOpns;
        }

        #endregion
    }
}
