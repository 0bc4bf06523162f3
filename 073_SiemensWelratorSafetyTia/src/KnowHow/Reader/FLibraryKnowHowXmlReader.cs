/*
 * Accepts only XML whose top tag is "lkb:FLibraries", deserializes it into an FLibraries object,
 * hands it any libraries already held by the data set, then stores it as the data set's library
 * knowledge. OnSetDataSet must succeed first, since OnUseXmlReader uses the stored data set
 * without a null check.
 */
using System;
using System.Xml;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Reader
{
    class FLibraryKnowHowXmlReader : KnowHowReaderAbstract
    {
        private ILibraryDataSet m_LibraryDataSet;
        /// <summary>
        /// Readonly and set only to false, so ReadingFinished always reports false.
        /// </summary>
        readonly bool m_ReadingFinished;

        public FLibraryKnowHowXmlReader() : base()
        {
            m_ReadingFinished = false;
        }

        protected override bool OnSetDataSet(IDataSetBase dataSetBase)
        {
            // The as-cast gives null for any other data set type, and returning false then rejects
            // it.
            m_LibraryDataSet = dataSetBase as ILibraryDataSet;
            return m_LibraryDataSet != null;
        }

        protected override bool ReadingFinished
        {
            get { return m_ReadingFinished; }
        }


        protected override bool OnCanReadXmlStructure(string topTag, string version)
        {
            if (topTag == null)
                throw new ArgumentNullException("topTag");

            // Case-sensitive ordinal match; the version argument is ignored.
            return topTag.Equals("lkb:FLibraries");
        }

        protected override bool OnUseXmlReader(XmlReader xmlReader)
        {
            // deserialize lib knowledge
            FLibraries fLibraries;
            Exception exception;
            if (FLibraries.Deserialize(xmlReader, out fLibraries, out exception))
            {
                // have a lib knowledge set?
                if (m_LibraryDataSet.LibKnowledge != null)
                {
                    // Libraries from the earlier knowledge are passed to the new set before it
                    // replaces the old one.
                    fLibraries.AddLibsFromOtherKnowledgebase(m_LibraryDataSet.LibKnowledge.Libraries);
                }

                m_LibraryDataSet.LibKnowledge = fLibraries;
                return true;
            }

            // A failed parse throws instead of returning false, carrying the deserializer's
            // exception as the inner exception.
            throw new XmlException("Error during parse of Library KnowHow XML.", exception);
        }
    }
}
