/*
 * Converts graph edges between three forms: Connection XML elements, ConnectionOpns instances that
 * hold a from-node, a to-node and a link type, and the content of an ISequence. Import parses XML
 * into instances, Create replays instances into a sequence, Fill captures existing IConnection and
 * IJump objects, and Export writes instances in the layout Import reads. Node details go through
 * NodeTOpns in each direction. Create parks each jump whose target NodeTOpns.Create returned as
 * null in a caller-owned dictionary keyed by the target's number.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Create treats linkType Jump as a jump. Any other value is an ordinary connection, including
    /// the default left by Fill(IConnection) or by a missing LinkType element.
    /// </summary>
    public class ConnectionOpns
    {
        private NodeTOpns nodeFrom;
        private NodeTOpns nodeTo;
        private LinkType linkType;

        /// <summary>
        /// The first Read leaves the current node, so the next node must be the first Connection.
        /// Each Connection is parsed from its own subtree, and Skip then moves past its end tag.
        /// Reading stops at the first node not named Connection, so the Connection elements must be
        /// adjacent with no other node between them. Results are appended to connectionList.
        /// </summary>
        public static void Import(XmlReader xmlReader, IList<ConnectionOpns> connectionList, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (connectionList == null)
            {
                throw new ArgumentNullException("connectionList");
            }

            xmlReader.Read();

            while (xmlReader.Name.Equals("Connection"))
            {
                var subtree = xmlReader.ReadSubtree();
                subtree.MoveToContent();
                connectionList.Add(Import(subtree, parentUId));
                xmlReader.Skip();
            }
        }

        /// <summary>
        /// Expects the reader on the Connection start tag and reads up to its end tag. Unknown
        /// children are skipped silently, and a missing NodeFrom or NodeTo leaves that field null.
        /// </summary>
        public static ConnectionOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            ConnectionOpns result = new ConnectionOpns();

            xmlReader.Read();

            while ((xmlReader.NodeType != XmlNodeType.EndElement)
                || (xmlReader.Name != "Connection"))
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        case "NodeFrom":
                            {
                                result.nodeFrom = NodeTOpns.Import(xmlReader.ReadSubtree(), "NodeFrom", parentUId);
                                break;
                            }
                        case "NodeTo":
                            {
                                result.nodeTo = NodeTOpns.Import(xmlReader.ReadSubtree(), "NodeTo", parentUId);
                                break;
                            }
                        case "LinkType":
                            {
                                // Moves onto the text node. The closing Skip steps past it, and
                                // the LinkType end tag is passed over on the next pass.
                                xmlReader.Read();
                                string linkTypeStr = xmlReader.Value;
                                // Enum.TryParse is case-sensitive here and also accepts numeric
                                // text; a rejected value is reported with parentUId.
                                if (!Enum.TryParse(linkTypeStr, out result.linkType))
                                {
                                    OpnsStaticHelper2.ThrowWrongTypeException("LinkType", typeof(LinkType).ToString(), linkTypeStr, parentUId);
                                }
                                break;
                            }
                    }
                }
                xmlReader.Skip();
            }
            return result;
        }
        /// <summary>
        /// Processes connections in list order, with NodeTOpns.Create resolving each end node and
        /// reporting whether it created it. Both nodes present yields a jump or a connection. A
        /// missing node with createdTo set yields a new end element as the target. A jump missing
        /// only its target is deferred in unmngdCons. Any other combination adds nothing.
        /// </summary>
        public static void Create(ISequence sequence, IList<ConnectionOpns> connectionList, Dictionary<int, List<Tuple<ISequence, IConnectable>>> unmngdCons, string parentUId)
        {
            if (sequence == null)
            {
                throw new ArgumentNullException("sequence");
            }
            if (connectionList == null)
            {
                throw new ArgumentNullException("connectionList");
            }
            if (unmngdCons == null)
            {
                throw new ArgumentNullException("unmngdCons");
            }

            foreach (ConnectionOpns con in connectionList)
            {
                bool createdFrom, createdTo;

                IConnectable nodeFrom = NodeTOpns.Create(sequence, con.nodeFrom, out createdFrom, parentUId);
                IConnectable nodeTo = NodeTOpns.Create(sequence, con.nodeTo, out createdTo, parentUId);

                // Indices stay 0 unless an end is a branch, so two non-branch nodes give
                // AddConnection(from, to, 0, 0).
                int outIndex = 0;
                int inIndex = 0;

                if ((nodeFrom != null) && (nodeTo != null))
                {
                    if (con.linkType == LinkType.Jump)
                    {
                        // create jump
                        sequence.AddJump(nodeFrom, nodeTo);
                    }
                    else
                    {
                        // create connection.
                        if(nodeFrom is IBranch)
                        {
                            // A node returned as IBranch must come from a BranchRefOpns, because
                            // the result of the as cast is dereferenced directly; Out picks the
                            // branch output.
                            outIndex = (con.nodeFrom.ConnectableOpns as BranchRefOpns).Attributes.Out;
                        }

                        if (nodeTo is IBranch)
                        {
                            inIndex = (con.nodeTo.ConnectableOpns as BranchRefOpns).Attributes.In;
                        }

                        sequence.AddConnection(nodeFrom, nodeTo, outIndex, inIndex);
                    }
                }
                else if (createdTo == true) // connection leading to end element.
                {
                    // The fresh end element is always entered at input 0.
                    IEndElement endElement = sequence.AddEndElement();
                    if (nodeFrom is IBranch)
                    {
                        outIndex = (con.nodeFrom.ConnectableOpns as BranchRefOpns).Attributes.Out;
                    }
                    sequence.AddConnection(nodeFrom, endElement, outIndex, inIndex);
                }
                else if ((nodeFrom != null) && (nodeTo == null) && (con.linkType == LinkType.Jump)) // jumps are different, target is not ready yet.
                {
                    // target is not ready yet, store for recreation later.
                    int nodeNumber = con.nodeTo.ConnectableOpns.Number;

                    // Jumps to the same target number share one list. Each entry keeps its
                    // sequence and its source, so the jump can be added once the target exists.
                    if (!unmngdCons.ContainsKey(nodeNumber))
                    {
                        unmngdCons.Add(nodeNumber, new List<Tuple<ISequence, IConnectable>>());
                    }
                    unmngdCons[nodeNumber].Add(new Tuple<ISequence, IConnectable>(sequence, nodeFrom));
                }
            }
        }

        /// <summary>
        /// The source keeps only its out index and the target only its in index. NodeTOpns.Fill
        /// takes the in index before the out index.
        /// </summary>
        public static ConnectionOpns Fill(IConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            ConnectionOpns result = new ConnectionOpns();
            result.nodeFrom = NodeTOpns.Fill(connection.From, null, connection.FromOutIndex);
            result.nodeTo = NodeTOpns.Fill(connection.To, connection.ToInIndex, null);
            return result;
        }

        /// <summary>
        /// Both ends are filled without port indices.
        /// </summary>
        public static ConnectionOpns Fill(IJump jump)
        {
            if (jump == null)
            {
                throw new ArgumentNullException("jump");
            }
            ConnectionOpns result = new ConnectionOpns();
            result.nodeFrom = NodeTOpns.Fill(jump.From, null, null);
            result.nodeTo = NodeTOpns.Fill(jump.To, null, null);
            result.linkType = LinkType.Jump;
            return result;
        }

        /// <summary>
        /// Connections come first, then jumps, each in input order. A null jumps list adds nothing,
        /// unlike a null connections list.
        /// </summary>
        public static IList<ConnectionOpns> Fill(IList<IConnection> connections, IList<IJump> jumps)
        {
            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }
            IList<ConnectionOpns> result = new List<ConnectionOpns>();
            if (connections != null && connections.Count > 0)
            {
                foreach (IConnection con in connections)
                {
                    result.Add(ConnectionOpns.Fill(con));
                }
            }
            if (jumps != null && jumps.Count > 0)
            {
                foreach (IJump jump in jumps)
                {
                    result.Add(ConnectionOpns.Fill(jump));
                }
            }
            return result;
        }

        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, IList<ConnectionOpns> connectionList, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (connectionList == null)
            {
                throw new ArgumentNullException("connectionList");
            }

            // An empty list still writes an empty Connections element.
            xmlWriter.WriteStartElement("Connections");
            foreach (var connectionOpns in connectionList)
            {
                Export(xmlWriter, flags, connectionOpns, language);
            }
            xmlWriter.WriteEndElement();
        }

        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, ConnectionOpns connectionOpns, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (connectionOpns == null)
            {
                throw new ArgumentNullException("connectionOpns");
            }

            // LinkType is written for every connection, including the default value, so Import can
            // read it back.
            xmlWriter.WriteStartElement("Connection");

            xmlWriter.WriteStartElement("NodeFrom");
            NodeTOpns.Export(xmlWriter, flags, connectionOpns.nodeFrom);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("NodeTo");
            NodeTOpns.Export(xmlWriter, flags, connectionOpns.nodeTo);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteElementString("LinkType", connectionOpns.linkType.ToString());

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// nodeFromTo must be exactly NodeFrom or NodeTo. Any other string, a null connection or an
        /// unset node gives null.
        /// </summary>
        public static IConnectableOpns GetNodeByConnection(ConnectionOpns connection, string nodeFromTo)
        {
            if(connection != null && nodeFromTo == "NodeFrom" && connection.nodeFrom != null)
            {
                return connection.nodeFrom.ConnectableOpns;
            }
            else if(connection != null && nodeFromTo == "NodeTo" && connection.nodeTo != null)
            {
                return connection.nodeTo.ConnectableOpns;
            }

            return null;
        }
    }
}
