using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Represents the attributes of an openness automatic typed element
    /// </summary>
    public class AutomaticTypedAttributesOpns
    {
        /// <summary>
        /// Name of the template type
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Determines if the name is defined
        /// </summary>
        public bool IsNameDefined { get; set; }

        /// <summary>
        /// Import the given xml structure representing the automatic typed attributes.
        /// </summary>
        /// <param name="xmlReader">reference to xml input stream</param>
        /// <param name="parentUId">the parent identifier used in exceptions</param>
        /// <returns>returns the openness automatic typed attributes</returns>
        public static AutomaticTypedAttributesOpns Import(XmlReader xmlReader, string parentUId = "")
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // The name check runs only for a present, non-empty Name; a missing or empty attribute
            // leaves IsNameDefined false without raising feedback.
            AutomaticTypedAttributesOpns result = new AutomaticTypedAttributesOpns();
            result.Name = xmlReader.GetAttribute("Name");
            // An empty Name attribute counts as undefined, so Export writes no Name for it and the
            // empty value is lost on a round trip.
            result.IsNameDefined = !string.IsNullOrEmpty(result.Name);
            if (result.IsNameDefined)
            {
                OpnsStaticHelper.CheckForName(result.Name, "Name", "AutomaticTyped", parentUId);
            }

            return result;
        }

        /// <summary>
        /// Fills the attributes with the given template type name.
        /// </summary>
        /// <param name="templateTypeName">the template type name</param>
        /// <returns>returns a new automatic typed attributes object</returns>
        internal static AutomaticTypedAttributesOpns Fill(string templateTypeName)
        {
            AutomaticTypedAttributesOpns result = new AutomaticTypedAttributesOpns();
            // Unlike Import, an empty string still counts as defined here, so Export would write
            // Name="" for it.
            if (templateTypeName != null)
            {
                result.IsNameDefined = true;
                result.Name = templateTypeName;
            }

            return result;
        }

        /// <summary>
        /// Exports the automatic typed attributes as xml to the given xml output stream.
        /// </summary>
        /// <param name="xmlWriter">reference to xml output stream</param>
        /// <param name="automaticTypedAttributeOpns">the attributes to export</param>
        public static void Export(XmlWriter xmlWriter, AutomaticTypedAttributesOpns automaticTypedAttributeOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (automaticTypedAttributeOpns == null)
            {
                throw new ArgumentNullException("automaticTypedAttributeOpns");
            }

            // No Name attribute is written when the name is undefined, matching an import where
            // the attribute was absent or empty.
            if (automaticTypedAttributeOpns.IsNameDefined)
            {
                xmlWriter.WriteAttributeString("Name", automaticTypedAttributeOpns.Name);
            }
        }
    }
}
