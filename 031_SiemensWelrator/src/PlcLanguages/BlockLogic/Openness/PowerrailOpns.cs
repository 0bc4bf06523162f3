using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the Powerrail tag in Openness file.
    /// </summary>
    public class PowerrailOpns
    {
        /// <summary>
        /// De-serializes the xml contents to PowerrailOpns class.
        /// </summary>
        /// <returns>PowerrailOpns class containing serialized xml information about powerrail tag.</returns>
        public static PowerrailOpns Import()
        {
            // Powerrail has no attributes or children, so an import only needs a new instance.
            return new PowerrailOpns();
        }

        /// <summary>
        /// Fills this instance.
        /// </summary>
        /// <returns>PowerrailOpns class instance.</returns>
        public static PowerrailOpns Fill()
        {
            return new PowerrailOpns();
        }

        /// <summary>
        /// Exports the specified XmlWriter.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance used for serialization of the Powerrail element.</param>
        /// <exception cref="System.ArgumentNullException">xmlWriter</exception>
        internal static void Export(System.Xml.XmlWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            // Writes an empty Powerrail element.
            xmlWriter.WriteElementString("Powerrail", string.Empty);
        }
    }
}
