/*
 * Converts a graph block's alarm settings between the openness XML and the IAlarmSettings model,
 * in both directions. Import parses an element's children into an AlarmSettingsTOpns holder, and
 * Create copies that holder onto an IAlarmSettings. Fill builds a holder from an IAlarmSettings,
 * and Export writes it back as XML. AlarmTextOpns handles the alarm text in each of these four
 * steps, while the six display flags are copied one to one. On import the holder sits between
 * reader and model; on export it sits between model and writer.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.UserInterfaceLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.SharedInterfaceLogic;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using Siemens.Welrator.PlcLanguages.UserInterfaceLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Plain data holder with no validation of its own, so any combination of flags and a null
    /// AlarmText can exist until one of the static methods checks them.
    /// </summary>
    public class AlarmSettingsTOpns
    {
        #region Fields

        /// <summary>
        /// Stays null after Import when the XML has no AlarmText child; Create passes it to
        /// AlarmTextOpns.Create and Export hands it to AlarmTextOpns.Export, and both throw
        /// ArgumentNullException for null.
        /// </summary>
        private AlarmTextOpns m_AlarmText;
        private bool m_DisplayCpuName;
        private bool m_DisplayFBName;
        private bool m_DisplayFBNumber;
        private bool m_DisplayInstanceDBName;
        private bool m_DisplayInstanceDBNumber;
        private bool m_DisplayStepSpecificText;

        #endregion

        #region Properties

        public AlarmTextOpns AlarmText
        {
            get { return m_AlarmText; }
            set { m_AlarmText = value; }
        }

        public bool DisplayCpuName
        {
            get { return m_DisplayCpuName; }
            set { m_DisplayCpuName = value; }
        }

        public bool DisplayFBName
        {
            get { return m_DisplayFBName; }
            set { m_DisplayFBName = value; }
        }

        public bool DisplayFBNumber
        {
            get { return m_DisplayFBNumber; }
            set { m_DisplayFBNumber = value; }
        }

        public bool DisplayInstanceDBName
        {
            get { return m_DisplayInstanceDBName; }
            set { m_DisplayInstanceDBName = value; }
        }

        public bool DisplayInstanceDBNumber
        {
            get { return m_DisplayInstanceDBNumber; }
            set { m_DisplayInstanceDBNumber = value; }
        }

        public bool DisplayStepSpecificText
        {
            get { return m_DisplayStepSpecificText; }
            set { m_DisplayStepSpecificText = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads nodes until the reader reports no more, so the caller sets the extent through what
        /// the reader covers; non-element nodes and element names outside the seven cases are
        /// passed over, flags missing from the XML keep their default false, and a repeated element
        /// overwrites the earlier value.
        /// </summary>
        [OpnsImportContract("FeedbackOpenness", 1, 1)]
        public static AlarmSettingsTOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            AlarmSettingsTOpns alarmSettingsTOpns = new AlarmSettingsTOpns();

            bool booleanValue;

            // Set after the Skip below, which already leaves the reader on the node after the
            // AlarmText content; calling Read again in the loop condition would step over that
            // node, and a flag element directly after AlarmText would be lost.
            bool omit = false;
            while (omit || xmlReader.Read())
            {
                omit = false;
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        case "AlarmText":
                            // The subtree reader limits AlarmTextOpns.Import to the AlarmText
                            // element and its content, and MoveToContent places it on that
                            // element, whose name AlarmTextOpns.Import checks.
                            XmlReader xmlReaderAlarmSubtree = xmlReader.ReadSubtree();
                            xmlReaderAlarmSubtree.MoveToContent();
                            alarmSettingsTOpns.AlarmText = AlarmTextOpns.Import(xmlReaderAlarmSubtree, parentUId);
                            // Moves the outer reader on from the AlarmText content, so its child
                            // elements are not seen again by this switch.
                            xmlReader.Skip();
                            omit = true;
                            break;

                        case "DisplayCpuName":
                            // Read steps from the start tag to the text node whose Value is the
                            // flag text; TryParse accepts true or false in any letter case, while
                            // text such as yes or 1 fails and is handed with parentUId to
                            // ThrowWrongTypeException.
                            xmlReader.Read();
                            if (!Boolean.TryParse(xmlReader.Value, out booleanValue))
                            {
                                OpnsStaticHelper2.ThrowWrongTypeException("DisplayCpuName", typeof(bool).ToString(), xmlReader.Value, parentUId);
                            }

                            // After a successful parse the reader stays on the text node; the next
                            // Read in the loop condition reaches the end tag, which is not an
                            // element and is passed over.
                            alarmSettingsTOpns.DisplayCpuName = booleanValue;
                            break;

                        case "DisplayFBName":
                            xmlReader.Read();
                            if (!Boolean.TryParse(xmlReader.Value, out booleanValue))
                            {
                                OpnsStaticHelper2.ThrowWrongTypeException("DisplayFBName", typeof(bool).ToString(), xmlReader.Value, parentUId);
                            }

                            alarmSettingsTOpns.DisplayFBName = booleanValue;
                            break;

                        case "DisplayFBNumber":
                            xmlReader.Read();
                            if (!Boolean.TryParse(xmlReader.Value, out booleanValue))
                            {
                                OpnsStaticHelper2.ThrowWrongTypeException("DisplayFBNumber", typeof(bool).ToString(), xmlReader.Value, parentUId);
                            }

                            alarmSettingsTOpns.DisplayFBNumber = booleanValue;
                            break;

                        case "DisplayInstanceDBName":
                            xmlReader.Read();
                            if (!Boolean.TryParse(xmlReader.Value, out booleanValue))
                            {
                                OpnsStaticHelper2.ThrowWrongTypeException("DisplayInstanceDBName", typeof(bool).ToString(), xmlReader.Value, parentUId);
                            }

                            alarmSettingsTOpns.DisplayInstanceDBName = booleanValue;
                            break;

                        case "DisplayInstanceDBNumber":
                            xmlReader.Read();
                            if (!Boolean.TryParse(xmlReader.Value, out booleanValue))
                            {
                                OpnsStaticHelper2.ThrowWrongTypeException("DisplayInstanceDBNumber", typeof(bool).ToString(), xmlReader.Value, parentUId);
                            }

                            alarmSettingsTOpns.DisplayInstanceDBNumber = booleanValue;
                            break;

                        case "DisplayStepSpecificText":
                            xmlReader.Read();
                            if (!Boolean.TryParse(xmlReader.Value, out booleanValue))
                            {
                                OpnsStaticHelper2.ThrowWrongTypeException("DisplayStepSpecificText", typeof(bool).ToString(), xmlReader.Value, parentUId);
                            }

                            alarmSettingsTOpns.DisplayStepSpecificText = booleanValue;
                            break;
                    }
                }
            }
            return alarmSettingsTOpns;
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        /// <exception cref="System.ArgumentNullException">Second parameter is null</exception>
        public static void Create(IAlarmSettings alarmSettings, AlarmSettingsTOpns alarmSettingsTOpns, string parentUId)
        {
            // Both arguments must be non-null, and so must the holder's AlarmText, since
            // AlarmTextOpns.Create rejects null.
            if (alarmSettings == null)
            {
                throw new ArgumentNullException("alarmSettings");
            }

            if (alarmSettingsTOpns == null)
            {
                throw new ArgumentNullException("alarmSettingsTOpns");
            }

            // The converted dictionary replaces whatever AlarmTexts the settings object held; the
            // flags are copied unchanged.
            alarmSettings.AlarmTexts = AlarmTextOpns.Create(alarmSettingsTOpns.AlarmText, parentUId);
            alarmSettings.DisplayCpuName = alarmSettingsTOpns.DisplayCpuName;
            alarmSettings.DisplayFBName = alarmSettingsTOpns.DisplayFBName;
            alarmSettings.DisplayFBNumber = alarmSettingsTOpns.DisplayFBNumber;
            alarmSettings.DisplayInstanceDBName = alarmSettingsTOpns.DisplayInstanceDBName;
            alarmSettings.DisplayInstanceDBNumber = alarmSettingsTOpns.DisplayInstanceDBNumber;
            alarmSettings.DisplayStepSpecificText = alarmSettingsTOpns.DisplayStepSpecificText;
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        public static AlarmSettingsTOpns Fill(IAlarmSettings alarmSettings)
        {
            if (alarmSettings == null)
            {
                throw new ArgumentNullException("alarmSettings");
            }

            AlarmSettingsTOpns alarmSettingsTOpns = new AlarmSettingsTOpns();

            var alarmTextCollection = alarmSettings.AlarmTexts;

            // When the model offers no per-culture dictionary, the single AlarmText string is
            // wrapped in a one-entry dictionary keyed by CurrentCulture, so the exported language
            // follows the running thread; under a German culture, for example, the text becomes
            // the de-DE entry.
            if (alarmTextCollection == null)
            {
                alarmTextCollection = new System.Collections.Generic.Dictionary<System.Globalization.CultureInfo, string>();
                alarmTextCollection.Add(System.Globalization.CultureInfo.CurrentCulture, alarmSettings.AlarmText);
            }

            // AlarmTextOpns.Fill is called without a language, so its default Sfc applies to the
            // texts.
            alarmSettingsTOpns.AlarmText = AlarmTextOpns.Fill(alarmTextCollection);

            alarmSettingsTOpns.DisplayCpuName = alarmSettings.DisplayCpuName;
            alarmSettingsTOpns.DisplayFBName = alarmSettings.DisplayFBName;
            alarmSettingsTOpns.DisplayFBNumber = alarmSettings.DisplayFBNumber;
            alarmSettingsTOpns.DisplayInstanceDBName = alarmSettings.DisplayInstanceDBName;
            alarmSettingsTOpns.DisplayInstanceDBNumber = alarmSettings.DisplayInstanceDBNumber;
            alarmSettingsTOpns.DisplayStepSpecificText = alarmSettings.DisplayStepSpecificText;

            return alarmSettingsTOpns;
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        /// <exception cref="System.ArgumentNullException">Third parameter is null</exception>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, AlarmSettingsTOpns alarmSettingsTOpns, string elementName, ProgrammingLanguage language = ProgrammingLanguage.Sfc)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (alarmSettingsTOpns == null)
            {
                throw new ArgumentNullException("alarmSettingsTOpns");
            }

            // Writes elementName as the wrapper, then AlarmText and the six flags in a fixed
            // order; Import accepts the flags in any order, so this order only shapes the XML.
            xmlWriter.WriteStartElement(elementName);
            AlarmTextOpns.Export(xmlWriter, flags, alarmSettingsTOpns.AlarmText);
            // bool.ToString yields True or False, and lowercasing gives true or false, which
            // Boolean.TryParse in Import reads back.
            xmlWriter.WriteElementString("DisplayCpuName", alarmSettingsTOpns.DisplayCpuName.ToString().ToLowerInvariant());
            xmlWriter.WriteElementString("DisplayFBName", alarmSettingsTOpns.DisplayFBName.ToString().ToLowerInvariant());
            xmlWriter.WriteElementString("DisplayFBNumber", alarmSettingsTOpns.DisplayFBNumber.ToString().ToLowerInvariant());
            xmlWriter.WriteElementString("DisplayInstanceDBName", alarmSettingsTOpns.DisplayInstanceDBName.ToString().ToLowerInvariant());
            xmlWriter.WriteElementString("DisplayInstanceDBNumber", alarmSettingsTOpns.DisplayInstanceDBNumber.ToString().ToLowerInvariant());
            xmlWriter.WriteElementString("DisplayStepSpecificText", alarmSettingsTOpns.DisplayStepSpecificText.ToString().ToLowerInvariant());
            xmlWriter.WriteEndElement();
        }

        #endregion
    }
}
