using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Openbranch represents a possible branching point in the DOL. The element is located at the end of an
    /// upper contact branch or an upper box input. It is the end of a contact branch that is continued in the next
    /// line. Open contacts and boxes are not provided with openbranches.
    /// </summary>
    public class OpenbranchOpns
    {

        /// <summary>
        /// Deserializes the xml contents to OpenbranchOpns class.
        /// </summary>
        /// <returns>A new OpenbranchOpns instance.</returns>
        public static OpenbranchOpns Import()
        {
            // Openbranch has no attributes or children, so an import only needs a new instance.
            return new OpenbranchOpns();
        }

        /// <summary>
        /// Creates a new OpenbranchOpns instance.
        /// </summary>
        /// <returns>A new OpenbranchOpns instance.</returns>
        public static OpenbranchOpns Fill()
        {
            return new OpenbranchOpns();
        }

        /// <summary>
        /// Exports the specified xml writer.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance used for serialization of the Openbranch element.</param>
        /// <exception cref="ArgumentNullException">exception</exception>
        public static void Export(System.Xml.XmlWriter xmlWriter)
        {

            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            // Writes an empty Openbranch element with no attributes.
            xmlWriter.WriteElementString("Openbranch", string.Empty);
        }

    }
}
