using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the attributes present in "Negated" tag children in Openness file.
    /// </summary>
    public class NegatedAttributesOpns
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is name defined.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is name defined; otherwise, <c>false</c>.
        /// </value>
        public bool IsNameDefined { get; set; }

        /// <summary>
        /// Deserializes the xml contents to NegatedAttributesOpns class.
        /// </summary>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="parentUId">The parent u identifier.</param>
        /// <returns>NegatedAttributesOpns object containing serialized xml information.</returns>
        /// <exception cref="System.ArgumentNullException">xmlReader</exception>
        public static NegatedAttributesOpns Import(System.Xml.XmlReader xmlReader, String parentUId = "")
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            NegatedAttributesOpns opns = new NegatedAttributesOpns();

            // The Name attribute is optional here; a missing or empty value leaves IsNameDefined
            // false.
            opns.Name = xmlReader.GetAttribute("Name");
            opns.IsNameDefined = !String.IsNullOrEmpty(opns.Name);
            if (opns.IsNameDefined)
            {
                // The format is checked only when a name is present.
                OpnsStaticHelper.CheckForName(opns.Name, "Name", "Negated", parentUId);
            }

            return opns;
        }

        /// <summary>
        /// Fills the specified pin name.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <returns>NegatedAttributesOpns class instance containing pin name.</returns>
        internal static NegatedAttributesOpns Fill(string pinName)
        {
            NegatedAttributesOpns attributes = new NegatedAttributesOpns();

            // An empty string still counts as defined here, unlike in Import, so Export writes
            // Name="".
            if (pinName != null)
            {
                attributes.IsNameDefined = true;
                attributes.Name = pinName;
            }

            return attributes;
        }

        /// <summary>
        /// Exports the specified XML writer.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance used for serialization of negated attributes.</param>
        /// <param name="negatedAttributeOpns">The negated attributes object instance containing the pin name.</param>
        /// <exception cref="System.ArgumentNullException">xmlWriter</exception>
        /// <exception cref="System.ArgumentNullException">negatedAttributeOpns</exception>
        public static void Export(System.Xml.XmlWriter xmlWriter, NegatedAttributesOpns negatedAttributeOpns)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (negatedAttributeOpns == null)
            {
                throw new System.ArgumentNullException("negatedAttributeOpns");
            }

            // Without a defined name the Negated element is written with no attributes.
            if (negatedAttributeOpns.IsNameDefined)
            {
                xmlWriter.WriteAttributeString("Name", negatedAttributeOpns.Name);
            }
        }
    }
}
