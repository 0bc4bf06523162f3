/*
 * Groups the three alarm settings of a block, for supervision, interlock and step times, each held
 * as an AlarmSettingsTOpns. Import reads them from an AlarmSettingsCollection element, and Export
 * writes the same three children under that element. Fill builds them from three model objects.
 * The work on each member is delegated to AlarmSettingsTOpns, and this class fixes the order in
 * which the three are handled.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Parity;
using Siemens.Welrator.Lang.BlockHandling.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Parity.Infrastructure;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class AlarmSettingsCollectionOpns
    {
        public AlarmSettingsTOpns SupervisionAlarmSettings
        {
            get;
            set;
        }

        public AlarmSettingsTOpns InterlockAlarmSettings
        {
            get;
            set;
        }

        public AlarmSettingsTOpns StepTimesAlarmSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Expects the reader on the AlarmSettingsCollection element. All three children are
        /// mandatory and must appear in the order supervision, interlock, step times. A missing or
        /// out-of-order child throws a UserException that names the expected node.
        /// </summary>
        public static AlarmSettingsCollectionOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            AlarmSettingsCollectionOpns alarmSettingsCollectionOpns = new AlarmSettingsCollectionOpns();

            // Moves to the first child node, which must be SupervisionAlarmSettings.
            xmlReader.Read();
            if (xmlReader.Name != "SupervisionAlarmSettings")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "SupervisionAlarmSettings", parentUId);
            }

            // Each child is parsed through a subtree reader positioned on its element. Skip then
            // advances the outer reader, and the next check reads the name of the node it lands
            // on.
            XmlReader subTreeStart1 = xmlReader.ReadSubtree();
            subTreeStart1.MoveToContent();
            alarmSettingsCollectionOpns.SupervisionAlarmSettings = AlarmSettingsTOpns.Import(subTreeStart1, parentUId);
            xmlReader.Skip();

            if (xmlReader.Name != "InterlockAlarmSettings")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "InterlockAlarmSettings", parentUId);
            }

            XmlReader subTreeStart2 = xmlReader.ReadSubtree();
            subTreeStart2.MoveToContent();
            alarmSettingsCollectionOpns.InterlockAlarmSettings = AlarmSettingsTOpns.Import(subTreeStart2, parentUId);
            xmlReader.Skip();

            if (xmlReader.Name != "StepTimesAlarmSettings")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "StepTimesAlarmSettings", parentUId);
            }

            XmlReader subTreeStart3 = xmlReader.ReadSubtree();
            subTreeStart3.MoveToContent();
            alarmSettingsCollectionOpns.StepTimesAlarmSettings = AlarmSettingsTOpns.Import(subTreeStart3, parentUId);
            xmlReader.Skip();
            // The method returns right after the third Skip, so any nodes that follow are left to
            // the caller.
            return alarmSettingsCollectionOpns;
        }

        /// <summary>
        /// Writes the children in the same fixed order that Import requires, passes each one its
        /// element name, and forwards the language unchanged.
        /// </summary>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, AlarmSettingsCollectionOpns alarmSettingCollOpns, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            if (alarmSettingCollOpns == null)
            {
                throw new ArgumentNullException(nameof(alarmSettingCollOpns));
            }

            xmlWriter.WriteStartElement("AlarmSettingsCollection");

            AlarmSettingsTOpns.Export(xmlWriter, flags, alarmSettingCollOpns.SupervisionAlarmSettings, "SupervisionAlarmSettings", language);

            AlarmSettingsTOpns.Export(xmlWriter, flags, alarmSettingCollOpns.InterlockAlarmSettings, "InterlockAlarmSettings", language);

            AlarmSettingsTOpns.Export(xmlWriter, flags, alarmSettingCollOpns.StepTimesAlarmSettings, "StepTimesAlarmSettings", language);
            xmlWriter.WriteEndElement();

        }

        /// <summary>
        /// All three settings are required, and AlarmSettingsTOpns.Fill converts each one on its
        /// own.
        /// </summary>
        public static AlarmSettingsCollectionOpns Fill(IAlarmSettings supervisionAS, IAlarmSettings interlockAS, IAlarmSettings stepTimesAS)
        {
            if (supervisionAS == null)
            {
                throw new ArgumentNullException(nameof(supervisionAS));
            }
            if (interlockAS == null)
            {
                throw new ArgumentNullException(nameof(interlockAS));
            }
            if (stepTimesAS == null)
            {
                throw new ArgumentNullException(nameof(stepTimesAS));
            }

            AlarmSettingsCollectionOpns alarmSettingsCollectionOpns = new AlarmSettingsCollectionOpns();
            alarmSettingsCollectionOpns.SupervisionAlarmSettings = AlarmSettingsTOpns.Fill(supervisionAS);
            alarmSettingsCollectionOpns.InterlockAlarmSettings = AlarmSettingsTOpns.Fill(interlockAS);
            alarmSettingsCollectionOpns.StepTimesAlarmSettings = AlarmSettingsTOpns.Fill(stepTimesAS);

            return alarmSettingsCollectionOpns;
        }
    }
}
