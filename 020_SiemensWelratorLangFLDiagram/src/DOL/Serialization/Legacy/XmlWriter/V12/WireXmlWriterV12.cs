/*
 * Gathers the data of one wire into a WireData container through the Add methods, and writes it as
 * a Wire element when WriteXml is invoked through IWriteXmlV12. Each AddConnection call stores a
 * writer object for its kind of connection. WriteXml later picks the OCon, CCon or PCon tag from
 * that object's type and lets the object write its own attributes. The UId and the powerline flag
 * must be set before writing, and a wire that is not a powerline needs at least two connections.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    /// <summary>
    /// class to write the wire node into a stram
    /// </summary>
    internal class WireXmlWriterV12 : SerializerBaseV12, IExchangeWireV12, IWriteXmlV12
    {
        #region Members

        private WireData m_WireData;

        #endregion

        #region Construction

        public WireXmlWriterV12(IDependencyV12 dependency)
            : base(dependency)
        {
            m_WireData = new WireData();
        }

        #endregion

        #region Methods

        private bool WriteXml()
        {
            bool bSuccess = true;

            XmlWriter.WriteStartElement("Wire");

            // UId is read through Value, so AddUId must have run first; otherwise this throws
            // before the element gets any attribute.
            XmlWriter.WriteAttributeString("UId", m_WireData.UId.Value.ToString());

            // Layer None produces no attribute; other layers are written as their enum name.
            if(m_WireData.Layer != ElementLayer.None)
            {
                XmlWriter.WriteAttributeString("Layer", m_WireData.Layer.ToString());
            }

            // In case we have the Powerline we write this section
            if(m_WireData.IsPowerline.Value)
            {
                // A powerline wire gets an empty Powerrail child ahead of its connections and is
                // exempt from the connection count rule. A powerline with no connections therefore
                // writes only the UId and Powerrail. IsPowerline is read through Value, so
                // AddIsPowerline must have been called.
                XmlWriter.WriteStartElement("Powerrail"); // <Powerrail
                XmlWriter.WriteEndElement(); // />
            }
            else if(!m_WireData.IsPowerline.Value && m_WireData.Connections.Count <= 1)
            {
                // Example: a non-powerline wire holding one connection has Count 1, which is at
                // most 1, so writing throws WireException while the Wire start element is still
                // open on the writer.
                throw new WireException(string.Format("Wires that are not the powerline have to have at least two connections. But this Wire (UId:{0}) tries to write {1} connections, that can't be right.", m_WireData.UId.Value, m_WireData.Connections.Count));
            }

            // write informations for connections
            foreach(IBaseConnectionV12 connection in m_WireData.Connections)
            {
                // Non located connections are saved as type constant with part UId 0
                if(connection is ConnectionToPartDataV12 &&
                   ((ConnectionToPartDataV12)connection).PartUId == 0 &&
                   String.Compare(((ConnectionToPartDataV12)connection).ConnectionName, PinNames.pn_Constant.ToString().Replace("pn_", ""), StringComparison.InvariantCulture) == 0)
                {
                    //Free wire connection needs special serialization to normal path
                    // <Openbranch />
                    XmlWriter.WriteStartElement("Openbranch");
                    // A part connection with PartUId 0 whose name equals pn_Constant without its
                    // pn_ prefix becomes this attribute-less Openbranch, so its pin name and
                    // comment are not written.
                    XmlWriter.WriteEndElement(); // />
                }
                else
                {

                    // Every other connection gets its tag from its runtime type: a reference
                    // writer gives OCon, a call-part parameter writer gives CCon, and anything
                    // else, such as the objects from AddConnectionToPart, gives PCon.
                    if(connection is ConnectionToReferenceWriterV12)
                    {
                        // <OCon
                        XmlWriter.WriteStartElement("OCon"); 
                    }
                    else if(connection is ConnectionToCallPartParameterWriterV12)
                    {
                        // <CCon
                        XmlWriter.WriteStartElement("CCon");
                    }
                    else
                    {
                        // <PCon
                        XmlWriter.WriteStartElement("PCon");
                    }

                    // The cast holds for every connection the Add methods create, because each one
                    // is a writer class that implements IConnectionWriterV12. A single false from
                    // any connection makes the whole write report false.
                    bSuccess &= ((IConnectionWriterV12)connection).WriteAttributes(XmlWriter); // Write connection or reference attributes 

                    // />
                    XmlWriter.WriteEndElement();
                }
            }

            // write viewinfo
            if(m_WireData.ViewInfo != null)
            {
                // ViewInfo is written after all connections, and only if AddViewInfo was called;
                // the cast relies on AddViewInfo storing a ViewInfoWriterV12.
                bSuccess &= ((ViewInfoWriterV12)m_WireData.ViewInfo).WriteXmlNode(XmlWriter);
            }

            XmlWriter.WriteEndElement(); // </Wire>    

            return bSuccess;
        }

        bool IWriteXmlV12.WriteXml()
        {
            return WriteXml();
        }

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

            // A reference connection carries only the referenced UId, which is later written as
            // the single UId attribute of an OCon element.
            var connectionToReference = new ConnectionToReferenceWriterV12
                                      {
                                          ReferenceUId = referenceUId
                                      };

            m_WireData.Connections.Add(connectionToReference);

            return success;
        }

        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString)
        {
            bool success = true;

            // PartUId 0 together with the pin name Constant turns this connection into an
            // Openbranch at write time. Otherwise it becomes a PCon, whose DictId and DictString
            // follow the comment rules of WriteCommentAttributes.
            var connectionToPart = new ConnectionToPartWriterV12
                                       {
                                           ConnectionName = pinName,
                                           PartUId = partUId,
                                           CommentId = commentId,
                                           CommentString = commentString
                                       };

            m_WireData.Connections.Add(connectionToPart);

            return success;
        }

        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString)
        {
            bool success = true;

            // Holds the same data as AddConnectionToPart, but the resulting CCon element writes
            // the pin name as ParaNum instead of PinName.
            var connectionToPart = new ConnectionToCallPartParameterWriterV12
                                       {
                                           ConnectionName = pinName,
                                           PartUId = partUId,
                                           CommentId = commentId,
                                           CommentString = commentString
                                       };

            m_WireData.Connections.Add(connectionToPart);

            return success;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool success = true;

            // No valid check because we write our own data, normally data is valid
            ViewInfoWriterV12 viewInfo = new ViewInfoWriterV12();
            viewInfo.Start = start;
            viewInfo.Heigth = heigth;
            viewInfo.Width = width;
            viewInfo.XPos = xpos;
            viewInfo.YPos = ypos;

            // A second call replaces the earlier view info, so only the last one is written.
            m_WireData.ViewInfo = viewInfo;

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
