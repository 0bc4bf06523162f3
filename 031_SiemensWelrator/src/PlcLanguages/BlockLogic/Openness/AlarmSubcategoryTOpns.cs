/*
 * Carries a single alarm subcategory number between an IGraphAlarmSubcategory and an XML element
 * that holds it as an Id attribute. Fill copies SubcategoryId into a holder, and Export writes it
 * as an empty element with an Id attribute. Import reads that attribute back after checking the
 * element name and the number's range.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class AlarmSubcategoryTOpns
    {
        #region Fields

        private UInt16 m_Id;

        #endregion

        #region Properties

        public UInt16 Id
        {
            get
            {
                return m_Id;
            }

            set
            {
                m_Id = value;
            }
        }

        #endregion

        #region Public Methods

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        public static AlarmSubcategoryTOpns Fill(IGraphAlarmSubcategory graphAlarmSubcategory)
        {
            if (graphAlarmSubcategory == null)
            {
                throw new ArgumentNullException("graphAlarmSubcategory");
            }

            AlarmSubcategoryTOpns alarmSubcategoryT = new AlarmSubcategoryTOpns();
            alarmSubcategoryT.Id = graphAlarmSubcategory.SubcategoryId;

            return alarmSubcategoryT;
        }

        /// <summary>
        /// Reads only attributes and never advances the reader, so the caller must position it on
        /// the element beforehand and move past it afterwards; a different current element name
        /// raises MissingNode.
        /// </summary>
        [OpnsImportContract("FeedbackOpenness", 0, 1)]
        public static AlarmSubcategoryTOpns Import(XmlReader xmlReader, string elementName, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (xmlReader.Name != elementName)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", elementName, parentUId);
            }

            string id = xmlReader.GetAttribute("Id");
            parentUId = id;

            if (string.IsNullOrEmpty(id))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", "Id", xmlReader.Name, parentUId);
            }

            AlarmSubcategoryTOpns alarmSubcategoryOpns = new AlarmSubcategoryTOpns();
            UInt16 idValue;

            // UInt16.TryParse accepts 0 to 65535; for example "12" gives 12, while "-1", "70000"
            // or "12a" fail and raise a UserException.
            if (UInt16.TryParse(id, out idValue))
            {
                alarmSubcategoryOpns.Id = idValue;
            }
            else
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", "SystemDefined", typeof(UInt16).ToString(), string.Empty, parentUId);
            }

            return alarmSubcategoryOpns;
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        /// <exception cref="System.ArgumentNullException">Second parameter is null</exception>
        public static void Export(XmlWriter xmlWriter, AlarmSubcategoryTOpns alarmSubcategoryTOpns, string elementName)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (alarmSubcategoryTOpns == null)
            {
                throw new ArgumentNullException("alarmSubcategoryTOpns");
            }

            xmlWriter.WriteStartElement(elementName);
            // UInt16.ToString writes plain digits, which the TryParse in Import reads back to the
            // same number.
            xmlWriter.WriteAttributeString("Id", alarmSubcategoryTOpns.Id.ToString());
            xmlWriter.WriteEndElement();
        }

        #endregion
    }
}
