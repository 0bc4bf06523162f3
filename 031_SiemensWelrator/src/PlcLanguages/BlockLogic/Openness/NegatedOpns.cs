using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the tags present in "Negated" tag present in Openness file.
    /// </summary>
    public class NegatedOpns
    {
        /// <summary>
        /// Gets or sets the negated attributes.
        /// </summary>
        /// <value>
        /// The negated attributes.
        /// </value>
        public NegatedAttributesOpns Attributes { get; set; }

        /// <summary>
        /// Deserializes the xml contents to NegatedOpns class.
        /// </summary>
        /// <param name="xmlReader">XmlReader instance holding xml content.</param>
        /// <param name="parentUId">The parent UId.</param>
        /// <returns>NegatedOpns object containing serialized xml information.</returns>
        /// <exception cref="System.ArgumentNullException">xmlReader</exception>
        public static NegatedOpns Import(System.Xml.XmlReader xmlReader, String parentUId = "")
        {
            NegatedOpns opns = new NegatedOpns();
            // Null reader checks happen inside the attribute import.
            opns.Attributes = NegatedAttributesOpns.Import(xmlReader, parentUId);
            return opns;
        }

        /// <summary>
        /// Creates the specified i list.
        /// </summary>
        /// <param name="iList">The i list.</param>
        /// <param name="newPart">The new part.</param>
        /// <exception cref="System.ArgumentNullException">iList or newPart</exception>
        internal static void Create(IList<NegatedOpns> iList, IExchangePartEOM newPart)
        {
            if (iList == null)
            {
                throw new System.ArgumentNullException("iList");
            }

            if (newPart == null)
            {
                throw new System.ArgumentNullException("newPart");
            }

            // Each negated entry adds one negation for its named connection; an empty list changes
            // nothing.
            foreach (NegatedOpns opns in iList)
            {
                // Name may be null when the element had no Name attribute.
                newPart.AddNegationForConnection(opns.Attributes.Name);
            }
        }

        /// <summary>
        /// Exports into xml file.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance used for serialization of negated object.</param>
        /// <param name="flags">The CompileUnitExportFlags.</param>
        /// <param name="negated">The negated object instance containing the negated element.</param>
        /// <exception cref="System.ArgumentNullException">xmlWriter</exception>
        /// <exception cref="System.ArgumentNullException">negated</exception>
        public static void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags, NegatedOpns negated, Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (negated == null)
            {
                throw new System.ArgumentNullException("negated");
            }

            // The flags and language parameters do not affect the written element.
            xmlWriter.WriteStartElement("Negated");
            NegatedAttributesOpns.Export(xmlWriter, negated.Attributes);
            xmlWriter.WriteEndElement();
        }
    }
}
