/*
 * Carries one alarm category ID between the graph model, an XML element with an Id attribute, and
 * back. Fill copies the category ID from the model, Import parses the Id of the element the reader
 * is on, and Export writes it as an element with a single Id attribute.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
#region Using Directives
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using System;
using System.Collections.Generic;
using System.Xml;
#endregion
    public class AlarmCategoryTOpns
    {
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        public ushort Id
        {
            get;
            set;
        }

        public static AlarmCategoryTOpns Fill(IGraphAlarmCategory graphAlarmCategory)
        {
            if (graphAlarmCategory == null)
            {
                throw new ArgumentNullException("graphAlarmCategory");
            }

            AlarmCategoryTOpns alarmCategoryTOpns = new AlarmCategoryTOpns();

            alarmCategoryTOpns.Id = graphAlarmCategory.CategoryId;
            return alarmCategoryTOpns;
        }
        /// <summary>
        /// The reader must already be on an element named elementName, or the node is reported as
        /// missing.
        /// </summary>
        public static AlarmCategoryTOpns Import(XmlReader xmlReader, string elementName, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (xmlReader.Name != elementName)
            {
                throw new UserException("FeedbackOpenness",
                "Openness_FeedBack_MissingNode",
                new MultilingualText(elementName),
                new MultilingualText(parentUId));
            }
            string strId = xmlReader.GetAttribute("Id");
            // The Id text replaces parentUId, so both errors below name the Id text, even when it
            // is empty.
            parentUId = strId;
            if (String.IsNullOrEmpty(strId))
            {
                throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_MissingAttribute",
                        new MultilingualText("Id"),
                        new MultilingualText(xmlReader.Name),
                        new MultilingualText(parentUId));
            }

            AlarmCategoryTOpns alarmCategoryTOpns = new AlarmCategoryTOpns();
            ushort id;
            // The Id must parse as a ushort from 0 to 65535. For example, "70000" fails and is
            // reported as a wrong type.
            if (UInt16.TryParse(strId, out id))
            {
                alarmCategoryTOpns.Id = id;
            }
            else
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_WrongType",
                    new List<MultilingualText>() { "SystemDefined", typeof(UInt16).ToString(), string.Empty, parentUId }.ToArray());
            }

            return alarmCategoryTOpns;
        }
        public static void Export(XmlWriter xmlWriter, AlarmCategoryTOpns alarmCategoryTOpns, string elementName)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (alarmCategoryTOpns == null)
            {
                throw new ArgumentNullException("alarmCategoryTOpns");
            }

            // Writes an element named elementName with one Id attribute, in the form that Import
            // reads back.
            xmlWriter.WriteStartElement(elementName);
            xmlWriter.WriteAttributeString("Id", alarmCategoryTOpns.Id.ToString());
            xmlWriter.WriteEndElement();
        }
    }
}
