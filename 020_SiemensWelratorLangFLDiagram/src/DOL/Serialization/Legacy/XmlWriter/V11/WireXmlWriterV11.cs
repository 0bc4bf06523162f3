/*
 * Collects one wire's UId, layer, powerline flag, connections and view info through the
 * IExchangeWireV11 Add methods, then writes them as a Wire element when IWriteXmlV11.WriteXml is
 * called. Inside the element come an optional Powerrail, one child per connection in the order
 * they were added, and an optional ViewInfo. Each connection writer adds its own attributes to its
 * child element.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal class WireXmlWriterV11 : SerializerBaseV11, IExchangeWireV11, IWriteXmlV11
    {
        private WireDataV11 m_WireData = new WireDataV11();
        
        public WireXmlWriterV11(IDependencyV11 dependency) : base(dependency)
        {
        }

        private bool WriteXml()
        {
            bool success = true;

            XmlWriter.WriteStartElement("Wire");

            // UId and IsPowerline are read through .Value, so AddUId and AddIsPowerline must have
            // been called before writing.
            XmlWriter.WriteAttributeString("UId", m_WireData.UId.Value.ToString());
            if (m_WireData.Layer != ElementLayer.Background)
            {
                XmlWriter.WriteAttributeString("Layer", m_WireData.Layer.ToString());
            }

            // A powerline wire gets an empty Powerrail child and may have any number of
            // connections.
            if (m_WireData.IsPowerline.Value == true)
            {
                XmlWriter.WriteStartElement("Powerrail");
                XmlWriter.WriteEndElement();
            }
            else if (m_WireData.IsPowerline.Value == false && m_WireData.Connections.Count <= 1)
            {
                //wires that aren't powerline should have at least two connections
                throw new WireException(string.Format("Wires that are not the powerline have to have at least two connections. But this Wire (UId:{0}) tries to write {1} connections, that can't be right.", m_WireData.UId.Value, m_WireData.Connections.Count));
            }

            foreach (IBaseConnectionV11 connection in m_WireData.Connections)
            {
                // A ConnectionToPartDataV11 with PartUId 0 and the pin name "powerlinestart"
                // (pn_powerlinestart without its "pn_" prefix) is written as an empty Openbranch
                // element without attributes.
                if (connection is ConnectionToPartDataV11
                    && ((ConnectionToPartDataV11)connection).PartUId == 0
                    && string.Compare(((ConnectionToPartDataV11)connection).ConnectionName, PinNames.pn_powerlinestart.ToString().Replace("pn_", ""), StringComparison.InvariantCulture) == 0)
                {
                    XmlWriter.WriteStartElement("Openbranch");
                    XmlWriter.WriteEndElement();
                }
                else
                {
                    // The element name follows the writer type: OCon for references, CCon for
                    // call-part parameters and PCon for everything else.
                    if (connection is ConnectionToReferenceWriter)
                    {
                        XmlWriter.WriteStartElement("OCon");
                    }
                    else if (connection is ConnectionToCallPartParameterWriter)
                    {
                        XmlWriter.WriteStartElement("CCon");
                    }
                    else
                    {
                        XmlWriter.WriteStartElement("PCon");
                    }
                    // The cast holds because each Add method stores a writer class that implements
                    // IConnectionWriter.
                    success &= ((IConnectionWriter)connection).WriteAttributes(XmlWriter);
                    XmlWriter.WriteEndElement();
                }
            }



            if (m_WireData.ViewInfo != null)
            {
                // AddViewInfo always stores a ViewInfoWriterV11, so this cast matches.
                success &= ((ViewInfoWriterV11)m_WireData.ViewInfo).WriteXmlNode(XmlWriter);
            }

            XmlWriter.WriteEndElement();

            return success;
        }

        #region IWriteXmlV11
        bool IWriteXmlV11.WriteXml()
        {
            return WriteXml();
        }
        #endregion

        #region IExchangeWireV11
        public bool AddUId(int uId)
        {
            bool success = true;
            m_WireData.UId = uId;
            return success;
        }

        public bool AddIsPowerline(bool isPowerline)
        {
            bool success = true;
            m_WireData.IsPowerline = isPowerline;
            return success;
        }

        public bool AddConnectionToReference(int referenceUId)
        {
            bool success = true;
            ConnectionToReferenceWriter newConnection = new ConnectionToReferenceWriter() { ReferenceUId = referenceUId };
            m_WireData.Connections.Add(newConnection);
            return success;
        }

        /// <summary>
        /// CommentId always gets a value here. ConnectionToPartWriter writes DictId only if it is
        /// above 0 or commentString is not null, so commentId 0 with a null string writes no
        /// comment attributes.
        /// </summary>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString)
        {
            bool success = true;
            ConnectionToPartWriter newConnection = new ConnectionToPartWriter() { ConnectionName = pinName, PartUId = partUId, CommentId = commentId, CommentString = commentString };
            m_WireData.Connections.Add(newConnection);
            return success;
        }

        /// <summary>
        /// Same as AddConnectionToPart, but the connection is written as CCon with a ParaNum
        /// attribute instead of PinName.
        /// </summary>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString)
        {
            bool success = true;
            ConnectionToCallPartParameterWriter newConnection = new ConnectionToCallPartParameterWriter() { ConnectionName = pinName, PartUId = partUId, CommentId = commentId, CommentString = commentString };
            m_WireData.Connections.Add(newConnection);
            return success;
        }

        public bool AddViewInfo(
            bool start,
            int heigth,
            int width,
            int xpos,
            int ypos)
        {
            bool success = true;

            // Replaces any view info set earlier; only the last call is written.
            m_WireData.ViewInfo = new ViewInfoWriterV11()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return success;
        }

        public bool AddLayer(ElementLayer layer)
        {
            bool success = true;
            m_WireData.Layer = layer;
            return success;
        }
        #endregion
    }
}
