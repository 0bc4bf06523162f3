using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the tag "OpenCon" present in Openness file.
    /// </summary>
    public class OpenConOpns
    {
        /// <summary>
        /// Gets or sets the open con attributes.
        /// </summary>
        /// <value>
        /// The open con attributes.
        /// </value>
        public OpenConAttributesOpns Attributes { get; set; }

        /// <summary>
        /// Deserializes the xml contents to OpenConOpns class.
        /// </summary>
        /// <param name="xmlReader">XmlReader instance holding xml contents.</param>
        /// <param name="parentUid">Name and Uid of the parent element.</param>
        /// <returns>OpenConOpns class containing expected output.</returns>
        /// <exception cref="System.ArgumentNullException">xmlReader</exception>
        public static OpenConOpns Import(System.Xml.XmlReader xmlReader, string parentUid)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            OpenConOpns result = new OpenConOpns();
            // Reading of the UId and its missing-attribute error are handled by the attribute
            // class.
            result.Attributes = OpenConAttributesOpns.Import(xmlReader, parentUid);

            return result;
        }

        /// <summary>
        /// Fills the specified uid.
        /// </summary>
        /// <param name="uid">The Uid.</param>
        /// <returns>OpenConOpns class holding that uid information.</returns>
        public static OpenConOpns Fill(int uid)
        {
            OpenConOpns result = new OpenConOpns();
            result.Attributes = OpenConAttributesOpns.Fill(uid);

            return result;
        }

        /// <summary>
        /// Exports the specified xml writer.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance used for serialization of openConOpns class.</param>
        /// <param name="openConOpns">The open con opns instance containing the Uid of open con element.</param>
        /// <exception cref="System.ArgumentNullException">xmlWriter
        /// or
        /// openConOpns</exception>
        internal static void Export(System.Xml.XmlWriter xmlWriter, OpenConOpns openConOpns)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (openConOpns == null)
            {
                throw new System.ArgumentNullException("openConOpns");
            }

            // OpenCon is written with only its UId attribute and no children.
            xmlWriter.WriteStartElement("OpenCon");
            OpenConAttributesOpns.Export(xmlWriter, openConOpns.Attributes);
            xmlWriter.WriteEndElement();
        }
    }
}
