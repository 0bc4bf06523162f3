using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Represents an openness bullet.
    /// </summary>
    public class BulletOpns
    {
        /// <summary>
        /// Represents literally the bullets values
        /// </summary>        
        public BulletAttributeOpns Attributes { get; set; }

        /// <summary>
        /// Import the given xml structure representing the openness bullet into
        /// the current bullet object.
        /// </summary>
        /// <param name="xmlReader">reference to xml input stream</param>
        /// <returns>returns the openness bullet itself</returns>
        public static BulletOpns Import(XmlReader xmlReader)
        {           
            // No null check is made here. The reader is passed straight to the attribute import.
            BulletOpns ds = new BulletOpns();

            ds.Attributes = BulletAttributeOpns.Import(xmlReader);
            return ds;
        }

        /// <summary>
        /// Exports the openness bullet information as xml to the given xml output stream.
        /// </summary>
        /// <param name="xmlWriter">reference to xml output stream</param>
        /// <param name="bulletOpns">openness bullet representation for export</param>
        internal static void Export(XmlWriter xmlWriter, BulletOpns bulletOpns)
        {
            // bulletOpns and its Attributes must not be null, since neither is checked before use.
            xmlWriter.WriteStartElement("Bullet");
            BulletAttributeOpns.Export(xmlWriter, bulletOpns.Attributes);
            xmlWriter.WriteEndElement();
        }
    }
}
