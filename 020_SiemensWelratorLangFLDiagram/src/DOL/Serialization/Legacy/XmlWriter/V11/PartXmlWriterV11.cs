/*
 * Collects the data of one diagram part through the Add methods into a PartDataV11 and writes it
 * as a Part element when WriteXml is reached through IWriteXmlV11. Each protected write helper
 * emits one attribute or one child group. The CRef and LRef writers that derive from this class
 * reuse these helpers in their own element layouts and reach the same PartDataV11 through UId and
 * the two connection-list properties. Attributes are written before child nodes: UId, Gate,
 * comment, Layer and DisableENO, then Template, Operations, Equation, view info, Invisible and
 * Negated.
 */
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;
using TemplateVariable = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.TemplateVariable;
using Utilities = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal class PartXmlWriterV11 : SerializerBaseV11, IExchangePartV11, IWriteXmlV11
    {
        /// <summary>
        /// This object is created once per writer and never replaced. Every Add method stores into
        /// it and every write helper reads from it.
        /// </summary>
        private readonly PartDataV11 m_PartData;

        public PartXmlWriterV11(IDependencyV11 dependency) : base(dependency)
        {
            m_PartData = new PartDataV11();
        }

        /// <summary>
        /// Exposes the data lists themselves, so derived writers can add their own connection
        /// entries, which the write helpers below then emit.
        /// </summary>
        protected IList<ConnectionToPartDataV11> NegatedConnections
        {
            get { return m_PartData.NegatedConnections; }
        }

        protected IList<ConnectionToPartDataV11> InvisibleConnections
        {
            get { return m_PartData.InvisibleConnections; }
        }

        protected int? UId
        {
            get { return m_PartData.UId; }
            set { m_PartData.UId = value; }
        }

        private bool WriteXml()
        {
            var isOk = true;
            // The consistency check runs before the start tag, so it runs before any of this
            // part's XML is written.
            m_PartData.CheckConsistency(true /* WriteXml*/);

            XmlWriter.WriteStartElement("Part");

            // The non-short-circuit & makes every helper run even after one returns false, so the
            // element layout stays the same. The order keeps attributes ahead of child elements.
            isOk = isOk & WriteAttributeForUId()
                        & WriteAttributeForGate()
                        & WriteAttributeForComment()
                        & WriteAttributeForLayer()
                        & WriteAttributeForDisableENO()
                         // Write Template Card Or Type
                        & WriteTemplateCardinalityOrType()
                        & WriteTemplateOperations()

                        & WriteEquation()
                        & WriteNodeForViewInfo()
                        & WriteNodeForInvisibleConnection()
                        & WriteNodeForNegatedConnection();

            XmlWriter.WriteEndElement();

            return isOk;
        }

        private bool WriteEquation()
        {
            var isOk = true;
            var equationData = m_PartData.Equation;
            // Without AddEquation, no Equation element is written.
            if (equationData != null)
            {
                XmlWriter.WriteStartElement("Equation");

                // Valid is written as lowercase true or false. The equation text goes through
                // EncodeString and is written as the element's text content.
                XmlWriter.WriteAttributeString("Valid", equationData.Valid.ToString().ToLowerInvariant());

                var stringValue = equationData.Equation;

                stringValue = PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(stringValue);

                XmlWriter.WriteString(stringValue);

                XmlWriter.WriteEndElement(); // EQUATION
            }
            return isOk;
        }

        protected bool WriteNodeForInvisibleConnection()
        {
            var isOk = true;

            // Each entry becomes its own Invisible element, and the connection writer supplies its
            // attributes. An empty list writes nothing.
            foreach (Connection.ConnectionToPartWriter connData in InvisibleConnections)
            {
                XmlWriter.WriteStartElement("Invisible");

                isOk &= ((Connection.IConnectionWriter)connData).WriteAttributes(XmlWriter);

                XmlWriter.WriteEndElement(); // INVISIBLE
            }
            return isOk;
        }

        protected bool WriteNodeForNegatedConnection()
        {
            var isOk = true;

            // Uses the same layout as the Invisible nodes, with one Negated element per entry.
            foreach (Connection.IConnectionWriter connData in NegatedConnections)
            {
                XmlWriter.WriteStartElement("Negated");

                isOk &= connData.WriteAttributes(XmlWriter);

                XmlWriter.WriteEndElement(); // NEGATED
            }
            return isOk;
        }

        protected bool WriteNodeForViewInfo()
        {
            var isOk = true;
            // AddViewInfo stores a ViewInfoWriterV11, and this cast relies on that.
            if (m_PartData.ViewInfo != null)
            {
                isOk &= ((ViewInfoWriterV11)m_PartData.ViewInfo).WriteXmlNode(XmlWriter);
            }

            return isOk;
        }

        protected bool WriteAttributeForComment()
        {
            var isOk = true;

            var valueHasString = m_PartData.CommentString != null;

            // DictId is written when the id is positive or a comment string is present. For
            // example, id 0 without a string writes neither attribute, id 5 alone writes
            // DictId="5", and id 7 with text writes both DictId and DictString.
            if ((m_PartData.CommentId != null && m_PartData.CommentId.Value > 0) || valueHasString)
            {
                // Write DictionaryEntryId
                XmlWriter.WriteAttributeString("DictId", m_PartData.CommentId.Value.ToString());
            }

            if (valueHasString)
            {
                // Write Comment Text
                XmlWriter.WriteAttributeString("DictString", m_PartData.CommentString);
            }
            return isOk;
        }

        protected bool WriteAttributeForLayer()
        {
            var isOk = true;
            // Write Layer
            if (m_PartData.Layer != null)
            {
                // Normal is the default and is left out. Any other layer is written by its enum
                // name.
                if (m_PartData.Layer.Value != ElementLayer.Normal)
                {
                    XmlWriter.WriteAttributeString("Layer", m_PartData.Layer.Value.ToString());
                }
            }
            return isOk;
        }

        protected bool WriteAttributeForDisableENO()
        {
            var isOk = true;

            if (m_PartData.DisableENO != null)
            {
                // Only a true value is written, in the form bool.ToString gives, "True". False and
                // unset both leave the attribute out.
                if (m_PartData.DisableENO.Value)
                {
                    XmlWriter.WriteAttributeString("DisableENO", m_PartData.DisableENO.Value.ToString());
                }
            }
            return isOk;
        }

        protected bool WriteAttributeForGate()
        {
            var isOk = true;
            XmlWriter.WriteAttributeString("Gate", m_PartData.Gate);
            return isOk;
        }


        protected bool WriteAttributeForUId()
        {
            var isOk = true;
            // UId is read through .Value, so AddUId must have been called before writing.
            XmlWriter.WriteAttributeString("UId", UId.Value.ToString());
            return isOk;
        }

        protected bool WriteTemplateCardinalityOrType()
        {
            var isOk = true;
            foreach (TemplateVariable.TemplateCardOrTypeV11 templateData in m_PartData.TemplateCardOrType)
            {
                XmlWriter.WriteStartElement("Template");

                XmlWriter.WriteAttributeString("Name", templateData.Name);

                // A template set through the int overload of AddTemplate writes IntValue, for
                // example 3 as IntValue="3". The string overload leaves IntValue null and writes
                // StringValue instead.
                if (templateData.IntValue != null)
                {
                    XmlWriter.WriteAttributeString("IntValue", templateData.IntValue.ToString());
                }
                else
                {
                    var stringValue = templateData.StringValue;

                    // LTOD in any casing, such as ltod, is written as LTIME_OF_DAY. Every other
                    // string passes through unchanged before encoding.
                    if (string.Compare("LTOD", stringValue, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        stringValue = "LTIME_OF_DAY";
                    }

                    var encodedString = PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(stringValue);

                    XmlWriter.WriteAttributeString("StringValue", encodedString);
                }
                XmlWriter.WriteEndElement(); // Template
            }
            return isOk;
        }

        protected bool WriteTemplateOperations()
        {
            var isOk = true;
            // The Operations wrapper is written only when at least one operation exists.
            if (m_PartData.TemplateOperation != null && m_PartData.TemplateOperation.Count > 0)
            {
                XmlWriter.WriteStartElement("Operations");
                foreach (TemplateVariable.TemplateOperationV11 templateData in m_PartData.TemplateOperation)
                {
                    XmlWriter.WriteStartElement("Operation");

                    // Only the operation name goes through EncodeString. PinName is written as
                    // given.
                    var encodedString = PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(templateData.Name);

                    XmlWriter.WriteAttributeString("Name", encodedString);
                    XmlWriter.WriteAttributeString("PinName", templateData.PinName);

                    XmlWriter.WriteEndElement(); // Operation
                }
                XmlWriter.WriteEndElement(); // Operations
            }
            return isOk;
        }

        bool IWriteXmlV11.WriteXml() { return WriteXml(); }

        public bool AddUId(int uId)
        {
            var isOk = true;
            UId = uId;
            return isOk;
        }

        public bool AddGate(string gate)
        {
            var isOk = true;
            m_PartData.Gate = gate;
            return isOk;
        }

        public bool AddCommentId(int commentId)
        {
            var isOk = true;
            m_PartData.CommentId = commentId;
            return isOk;
        }

        public bool AddTemplate(string variableName, int intValue)
        {
            var isOk = true;
            // Each call appends one entry, so repeated calls, duplicate names included, produce
            // one Template element each, in call order.
            m_PartData.TemplateCardOrType.Add(new TemplateVariable.TemplateCardOrTypeV11
            {
                Name = variableName,
                IntValue = intValue,
                StringValue = null
            });
            return isOk;
        }

        public bool AddTemplate(string variableName, string stringValue)
        {
            var isOk = true;
            m_PartData.TemplateCardOrType.Add(new TemplateVariable.TemplateCardOrTypeV11
            {
                Name = variableName,
                IntValue = null,
                StringValue = stringValue
            });
            return isOk;
        }

        public bool AddTemplateOperation(string name, string pinName)
        {
            var isOk = true;
            m_PartData.TemplateOperation.Add(new TemplateVariable.TemplateOperationV11
            {
                Name = name,
                PinName = pinName
            });
            return isOk;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            var isOk = true;
            // A repeated call replaces the earlier view info, and only the last one is written.
            m_PartData.ViewInfo = new ViewInfoWriterV11
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };
            return isOk;
        }

        public bool AddNegationForConnection(string pinName)
        {
            var isOk = true;
            // Pin names are stored with a null PartUId and written later as Negated children.
            // Duplicates are kept.
            m_PartData.NegatedConnections.Add(new Connection.ConnectionToPartWriter() { ConnectionName = pinName, PartUId = null });
            return isOk;
        }

        public bool AddInvisibleForConnection(string pinName)
        {
            var isOk = true;
            m_PartData.InvisibleConnections.Add(new Connection.ConnectionToPartWriter() { ConnectionName = pinName, PartUId = null });
            return isOk;
        }

        public bool AddEquation(bool valid, string equation)
        {
            var isOk = true;
            // A second call replaces the earlier equation.
            m_PartData.Equation = new TemplateVariable.EquationContainerV11 { Valid = valid, Equation = equation };
            return isOk;
        }

        public bool AddCommentString(string comment)
        {
            var isOk = true;
            // Any non-null string, even an empty one, makes WriteAttributeForComment emit both
            // DictId and DictString.
            m_PartData.CommentString = comment;
            return isOk;
        }

        public bool AddLayer(ElementLayer layer)
        {
            var isOk = true;
            m_PartData.Layer = layer;
            return isOk;
        }

        public bool AddDisableENO(bool disableENO)
        {
            var isOk = true;
            m_PartData.DisableENO = disableENO;
            return isOk;
        }
    }
}
