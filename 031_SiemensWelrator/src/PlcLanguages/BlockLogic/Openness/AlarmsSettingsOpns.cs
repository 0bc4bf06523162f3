/*
 * Mirrors the alarm settings of a graph block: a list of supervision categories, plus one category
 * and two subcategories each for interlock, supervision and warning. Import reads an
 * AlarmsSettings XML element in a fixed order and fills defaults for the optional parts. Export
 * writes every part back in that same order. Fill copies the settings out of an
 * IGraphAlarmsSettings model, and Create pushes an instance back into one. Create dereferences all
 * ten members, so it needs an instance that Import or Fill has filled completely.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.Parity.Infrastructure;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Parity;
using Siemens.Welrator.Lang.BlockHandling.Common;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class AlarmsSettingsOpns
    {
        /// <summary>
        /// Holds one entry per supervision category; Create matches each entry by position with the
        /// model's list.
        /// </summary>
        public IList<AlarmSupervisionCategoryOpns> AlarmSupervisionCategories
        {
            get;
            set;
        }

        /// <summary>
        /// Mandatory in the XML, and its id also serves as the fallback for
        /// AlarmCategorySupervision on import.
        /// </summary>
        public AlarmCategoryTOpns AlarmInterlockCategory
        {
            get;
            set;
        }

        public AlarmSubcategoryTOpns AlarmSubcategory1Interlock
        {
            get;
            set;
        }

        public AlarmSubcategoryTOpns AlarmSubcategory2Interlock
        {
            get;
            set;
        }

        public AlarmCategoryTOpns AlarmCategorySupervision
        {
            get;
            set;
        }

        public AlarmSubcategoryTOpns AlarmSubcategory1Supervision
        {
            get;
            set;
        }

        public AlarmSubcategoryTOpns AlarmSubcategory2Supervision
        {
            get;
            set;
        }

        public AlarmCategoryTOpns AlarmWarningCategory
        {
            get;
            set;
        }

        public AlarmSubcategoryTOpns AlarmSubcategory1Warning
        {
            get;
            set;
        }

        public AlarmSubcategoryTOpns AlarmSubcategory2Warning
        {
            get;
            set;
        }


        /// <summary>
        /// Writes the values into an existing model instead of building a new one. Supervision
        /// categories are matched by index, so the model list needs at least as many entries as
        /// AlarmSupervisionCategories, and any extra model entries are left unchanged.
        /// </summary>
        public static void Create(IGraphAlarmsSettings graphAlarmsSettings, AlarmsSettingsOpns alarmsSettingsOpns, string parentUId)
        {
            if (graphAlarmsSettings == null)
            {
                throw new ArgumentNullException(nameof(graphAlarmsSettings));
            }
            if (alarmsSettingsOpns == null)
            {
                throw new ArgumentNullException(nameof(alarmsSettingsOpns));
            }

            for (int index = 0; index < alarmsSettingsOpns.AlarmSupervisionCategories.Count; index++)
            {
                IGraphAlarmSupervisionCategory graphAlarmSupervisionCategory = graphAlarmsSettings.GraphAlarmSupervisionCategories[index];
                AlarmSupervisionCategoryOpns alarmSupervisionCategory = alarmsSettingsOpns.AlarmSupervisionCategories[index];

                // The enabler is set, using the token's text and UId, only when one is defined.
                // The display class is set for every category.
                if (alarmSupervisionCategory.IsEnablerDefined)
                {
                    graphAlarmSupervisionCategory.SetEnabler((alarmSupervisionCategory.Enabler.Attributes as TokenAttributesOpns).Text, alarmSupervisionCategory.Enabler.Attributes.UId);
                }

                graphAlarmSupervisionCategory.SetDisplayClassId(alarmSupervisionCategory.DisplayClass);
            }

            // Each of the nine category and subcategory ids is copied as it is, including the 0
            // and fallback defaults that Import fills in for missing elements.
            graphAlarmsSettings.GraphAlarmCategoryInterlock.SetCategoryId(alarmsSettingsOpns.AlarmInterlockCategory.Id);
            graphAlarmsSettings.GraphAlarmSubcategory1Interlock.SetSubcategoryId(alarmsSettingsOpns.AlarmSubcategory1Interlock.Id);
            graphAlarmsSettings.GraphAlarmSubcategory2Interlock.SetSubcategoryId(alarmsSettingsOpns.AlarmSubcategory2Interlock.Id);

            graphAlarmsSettings.GraphAlarmCategorySupervision.SetCategoryId(alarmsSettingsOpns.AlarmCategorySupervision.Id);
            graphAlarmsSettings.GraphAlarmSubcategory1Supervision.SetSubcategoryId(alarmsSettingsOpns.AlarmSubcategory1Supervision.Id);
            graphAlarmsSettings.GraphAlarmSubcategory2Supervision.SetSubcategoryId(alarmsSettingsOpns.AlarmSubcategory2Supervision.Id);

            graphAlarmsSettings.GraphAlarmCategoryWarning.SetCategoryId(alarmsSettingsOpns.AlarmWarningCategory.Id);
            graphAlarmsSettings.GraphAlarmSubcategory1Warning.SetSubcategoryId(alarmsSettingsOpns.AlarmSubcategory1Warning.Id);
            graphAlarmsSettings.GraphAlarmSubcategory2Warning.SetSubcategoryId(alarmsSettingsOpns.AlarmSubcategory2Warning.Id);
        }

        /// <summary>
        /// Every member is filled from the model, so an instance built here has no missing parts.
        /// </summary>
        public static AlarmsSettingsOpns Fill(IGraphAlarmsSettings graphAlarmsSettings)
        {
            if (graphAlarmsSettings == null)
            {
                throw new ArgumentNullException(nameof(graphAlarmsSettings));
            }

            AlarmsSettingsOpns alarmsSettingsOpns = new AlarmsSettingsOpns();
            alarmsSettingsOpns.AlarmSupervisionCategories = AlarmSupervisionCategoryOpns.Fill(graphAlarmsSettings.GraphAlarmSupervisionCategories);

            alarmsSettingsOpns.AlarmInterlockCategory = AlarmCategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmCategoryInterlock);
            alarmsSettingsOpns.AlarmSubcategory1Interlock = AlarmSubcategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmSubcategory1Interlock);
            alarmsSettingsOpns.AlarmSubcategory2Interlock = AlarmSubcategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmSubcategory2Interlock);

            alarmsSettingsOpns.AlarmCategorySupervision = AlarmCategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmCategorySupervision);
            alarmsSettingsOpns.AlarmSubcategory1Supervision = AlarmSubcategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmSubcategory1Supervision);
            alarmsSettingsOpns.AlarmSubcategory2Supervision = AlarmSubcategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmSubcategory2Supervision);

            alarmsSettingsOpns.AlarmWarningCategory = AlarmCategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmCategoryWarning);
            alarmsSettingsOpns.AlarmSubcategory1Warning = AlarmSubcategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmSubcategory1Warning);
            alarmsSettingsOpns.AlarmSubcategory2Warning = AlarmSubcategoryTOpns.Fill(graphAlarmsSettings.GraphAlarmSubcategory2Warning);

            return alarmsSettingsOpns;
        }


        /// <summary>
        /// Expects the reader on the AlarmsSettings element and walks its children in a fixed
        /// order. AlarmSupervisionCategories, AlarmInterlockCategory and AlarmWarningCategory are
        /// mandatory, and a missing one throws a UserException that names it. The six subcategories
        /// and AlarmCategorySupervision are optional and get defaults when absent.
        /// </summary>
        public static AlarmsSettingsOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            AlarmsSettingsOpns alarmsSettingsOpns = new AlarmsSettingsOpns();
            // Moves to the first child node, which must be AlarmSupervisionCategories.
            xmlReader.Read();

            if (xmlReader.Name != "AlarmSupervisionCategories")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "AlarmSupervisionCategories", parentUId);
            }

            // The categories are parsed from a subtree reader into a list created here. Skip then
            // advances the outer reader to the node that the next check tests.
            XmlReader subTreeStart1 = xmlReader.ReadSubtree();
            subTreeStart1.MoveToContent();
            IList<AlarmSupervisionCategoryOpns> alarmSupervisionCategories = new List<AlarmSupervisionCategoryOpns>();
            AlarmSupervisionCategoryOpns.Import(subTreeStart1, alarmSupervisionCategories, parentUId);
            alarmsSettingsOpns.AlarmSupervisionCategories = alarmSupervisionCategories;
            xmlReader.Skip();

            if (xmlReader.Name != "AlarmInterlockCategory")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "AlarmInterlockCategory", parentUId);
            }
            // The category and subcategory parsers receive the outer reader and the expected
            // element name directly, and a Skip after each one moves on.
            alarmsSettingsOpns.AlarmInterlockCategory = AlarmCategoryTOpns.Import(xmlReader, "AlarmInterlockCategory", parentUId);
            xmlReader.Skip();

            // When an optional element is absent the reader does not move, so the next check tests
            // the same node. For example, with no interlock subcategories, both get Id 0 and the
            // same node is then tested as AlarmCategorySupervision.
            if (xmlReader.Name != "AlarmSubcategory1Interlock")
            {
                alarmsSettingsOpns.AlarmSubcategory1Interlock = new AlarmSubcategoryTOpns { Id = 0 };
            }
            else
            {
                alarmsSettingsOpns.AlarmSubcategory1Interlock = AlarmSubcategoryTOpns.Import(xmlReader, "AlarmSubcategory1Interlock", parentUId);
                xmlReader.Skip();
            }

            if (xmlReader.Name != "AlarmSubcategory2Interlock")
            {
                alarmsSettingsOpns.AlarmSubcategory2Interlock = new AlarmSubcategoryTOpns { Id = 0 };
            }
            else
            {
                alarmsSettingsOpns.AlarmSubcategory2Interlock = AlarmSubcategoryTOpns.Import(xmlReader, "AlarmSubcategory2Interlock", parentUId);
                xmlReader.Skip();
            }

            // A missing supervision category takes the interlock category's id. For example, with
            // AlarmInterlockCategory Id 3 and no AlarmCategorySupervision, the supervision
            // category becomes Id 3. This depends on the interlock category having been read
            // above.
            if (xmlReader.Name != "AlarmCategorySupervision")
            {
                alarmsSettingsOpns.AlarmCategorySupervision = new AlarmCategoryTOpns { Id = alarmsSettingsOpns.AlarmInterlockCategory.Id };
            }
            else
            {
                alarmsSettingsOpns.AlarmCategorySupervision = AlarmCategoryTOpns.Import(xmlReader, "AlarmCategorySupervision", parentUId);
                xmlReader.Skip();
            }

            if (xmlReader.Name != "AlarmSubcategory1Supervision")
            {
                alarmsSettingsOpns.AlarmSubcategory1Supervision = new AlarmSubcategoryTOpns { Id = 0 };
            }
            else
            {
                alarmsSettingsOpns.AlarmSubcategory1Supervision = AlarmSubcategoryTOpns.Import(xmlReader, "AlarmSubcategory1Supervision", parentUId);
                xmlReader.Skip();
            }

            if (xmlReader.Name != "AlarmSubcategory2Supervision")
            {
                alarmsSettingsOpns.AlarmSubcategory2Supervision = new AlarmSubcategoryTOpns { Id = 0 };
            }
            else
            {
                alarmsSettingsOpns.AlarmSubcategory2Supervision = AlarmSubcategoryTOpns.Import(xmlReader, "AlarmSubcategory2Supervision", parentUId);
                xmlReader.Skip();
            }

            // A node with an unexpected name after AlarmInterlockCategory passes through every
            // optional check without moving the reader, and it is rejected here as a missing
            // AlarmWarningCategory.
            if (xmlReader.Name != "AlarmWarningCategory")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "AlarmWarningCategory", parentUId);
            }
            alarmsSettingsOpns.AlarmWarningCategory = AlarmCategoryTOpns.Import(xmlReader, "AlarmWarningCategory", parentUId);
            xmlReader.Skip();

            if (xmlReader.Name != "AlarmSubcategory1Warning")
            {
                alarmsSettingsOpns.AlarmSubcategory1Warning = new AlarmSubcategoryTOpns { Id = 0 };
            }
            else
            {
                alarmsSettingsOpns.AlarmSubcategory1Warning = AlarmSubcategoryTOpns.Import(xmlReader, "AlarmSubcategory1Warning", parentUId);
                xmlReader.Skip();
            }

            if (xmlReader.Name != "AlarmSubcategory2Warning")
            {
                alarmsSettingsOpns.AlarmSubcategory2Warning = new AlarmSubcategoryTOpns { Id = 0 };
            }
            else
            {
                alarmsSettingsOpns.AlarmSubcategory2Warning = AlarmSubcategoryTOpns.Import(xmlReader, "AlarmSubcategory2Warning", parentUId);
                xmlReader.Skip();
            }

            // The reader is left on the node after the last element consumed.
            return alarmsSettingsOpns;
        }

        /// <summary>
        /// Writes all ten parts, always and in the order Import reads them. Defaults filled in for
        /// missing optional elements are therefore written as explicit elements, such as a
        /// subcategory with Id 0.
        /// </summary>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, AlarmsSettingsOpns alarmsSettingsOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            if (alarmsSettingsOpns == null)
            {
                throw new ArgumentNullException(nameof(alarmsSettingsOpns));
            }

            xmlWriter.WriteStartElement("AlarmsSettings");

            // Only the supervision category list receives the export flags; the category and
            // subcategory writers take just the value and its element name.
            AlarmSupervisionCategoryOpns.Export(xmlWriter, flags, alarmsSettingsOpns.AlarmSupervisionCategories);

            AlarmCategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmInterlockCategory, "AlarmInterlockCategory");
            AlarmSubcategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmSubcategory1Interlock, "AlarmSubcategory1Interlock");
            AlarmSubcategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmSubcategory2Interlock, "AlarmSubcategory2Interlock");

            AlarmCategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmCategorySupervision, "AlarmCategorySupervision");
            AlarmSubcategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmSubcategory1Supervision, "AlarmSubcategory1Supervision");
            AlarmSubcategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmSubcategory2Supervision, "AlarmSubcategory2Supervision");

            AlarmCategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmWarningCategory, "AlarmWarningCategory");
            AlarmSubcategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmSubcategory1Warning, "AlarmSubcategory1Warning");
            AlarmSubcategoryTOpns.Export(xmlWriter, alarmsSettingsOpns.AlarmSubcategory2Warning, "AlarmSubcategory2Warning");

            xmlWriter.WriteEndElement();
        }
    }
}
