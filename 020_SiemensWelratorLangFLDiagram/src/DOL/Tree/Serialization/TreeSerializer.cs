/*
 * Converts a tree of diagram nodes, with its net's labels and operand references, to an XML form
 * and reads that form back. Each public static entry point creates a fresh instance and calls the
 * matching Do method. The writer emits a Tree element with the net's name, language and labels. It
 * then recurses through the nodes: each node gets its attributes, its reference element and a Sons
 * element for its first child, and the writer then moves on to the node's right sibling at the
 * same level. The reader chains the top-level Node elements as right siblings starting at the tree
 * root and rebuilds the children recursively, while the debug variants write indented output to a
 * file or a string and can append a printed tree and ordering data as CDATA.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Serialization
{
    /// <exclude/>
    /// <summary>
    /// Tree as XML writer
    /// </summary>
    internal class TreeSerializer
    {
        private readonly Version m_treeXmlVersion = TreeXMLStrings.Values.Version_V11;

        /// <summary>
        /// The constructor is protected, so instances come only from the static entry points in
        /// this class or from derived classes.
        /// </summary>
        protected TreeSerializer() 
        { 
        }

        /// <summary>
        /// Writes Src and Dest only for nodes that have part attributes, and each only when its
        /// type class is neither Undef nor the value 255. The reader stores 255 when an attribute
        /// value is null, so that value is never written back out.
        /// </summary>
        private void WriteXmlSrcAndDest(IFLDNode node, XmlTextWriter writer)
        {
            if (node.PartAttributes != null)
            {
                if (node.SrcType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Undef && node.SrcType != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255)
                    writer.WriteAttributeString("Src", node.SrcType.ToString());
                if (node.DestType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Undef && node.DestType != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255)
                    writer.WriteAttributeString("Dest", node.DestType.ToString());
            }
        }

        /// <summary>
        /// Picks one of three forms. If FLDRef is set, the full reference writer emits an ORef.
        /// Otherwise, if AWLRefID is positive, an ORef is written with that id as UId plus operand
        /// or ident data. Otherwise, if only an ident exists, an Ident element is written. A null
        /// reference, or one matching none of these, writes nothing. With absoluteReferences set,
        /// RefId is always "0" and DisplayName carries a textual name, so the output does not
        /// depend on reference ids.
        /// </summary>
        protected void WriteXmlORef(IFLDTreeReference treeReference, XmlTextWriter writer, bool absoluteReferences)
        {
            if (treeReference != null)
            {
                if (treeReference.FLDRef != null)
                    WriteXml(treeReference.FLDRef, writer, absoluteReferences);
                else if (treeReference.AWLRefID > 0)
                {
                    writer.WriteStartElement("ORef");
                    writer.WriteAttributeString("UId", treeReference.AWLRefID.ToString());

                    if (treeReference.Operand != null)
                    {
                        // Labels are identified by name in both modes; only the RefId value
                        // changes between absolute and relative output.
                        ILabel label = treeReference.Operand as ILabel;
                        if (label != null)
                        {
                            if (absoluteReferences)
                            {
                                writer.WriteAttributeString("RefId", "0");
                                writer.WriteAttributeString("DisplayName", label.Name);
                            }
                            else
                            {
                                writer.WriteAttributeString("RefId", treeReference.Operand.RefId.ToString());
                                writer.WriteAttributeString("DisplayName", label.Name);
                            }
                        }
                        else
                        {
                            if (absoluteReferences)
                            {
                                // The display name falls back in order through AbsDispString,
                                // Display() and Name, taking the first non-empty value. For
                                // example, an empty AbsDispString with a non-empty Display()
                                // result writes that result.
                                string dispName = null;
                                if (string.IsNullOrEmpty(dispName))
                                {
                                    if (treeReference.Operand != null)
                                        dispName = treeReference.Operand.AbsDispString;
                                }
                                if (string.IsNullOrEmpty(dispName))
                                {
                                    dispName = treeReference.Operand.Display();
                                }
                                if (string.IsNullOrEmpty(dispName))
                                {
                                    dispName = treeReference.Operand.Name;
                                }

                                writer.WriteAttributeString("RefId", "0");
                                writer.WriteAttributeString("DisplayName", dispName);
                            }
                            else
                            {
                                writer.WriteAttributeString("RefId", treeReference.Operand.RefId.ToString());
                                writer.WriteAttributeString("DisplayName", treeReference.Operand.Name);
                            }
                        }
                    }
                    else if (treeReference.Ident != null)
                    {
                        if (absoluteReferences)
                        {
                            writer.WriteAttributeString("RefId", "0");
                            writer.WriteAttributeString("DisplayName", treeReference.Ident.Name);
                        }
                        else
                        {
                            writer.WriteAttributeString("RefId", treeReference.Ident.RefId.ToString());
                            writer.WriteAttributeString("DisplayName", treeReference.Ident.Name);
                        }
                    }
                    // The element is closed even when neither an operand nor an ident exists,
                    // which leaves an ORef carrying only its UId.
                    writer.WriteEndElement();
                }
                else if (treeReference.Ident != null)
                {
                    writer.WriteStartElement("Ident");

                    if (treeReference.Operand != null)
                    {
                        ILabel label = treeReference.Operand as ILabel;
                        if (label != null)
                        {
                            if (absoluteReferences)
                            {
                                writer.WriteAttributeString("RefId", "0");
                                writer.WriteAttributeString("DisplayName", label.Name);
                            }
                            else
                            {
                                writer.WriteAttributeString("RefId", treeReference.Operand.RefId.ToString());
                                writer.WriteAttributeString("DisplayName", label.Name);
                            }
                        }
                        else
                        {
                            if (absoluteReferences)
                            {
                                // Same fallback chain as the ORef branch: AbsDispString, then
                                // Display(), then Name.
                                string dispName = string.Empty;

                                if (string.IsNullOrEmpty(dispName))
                                {
                                    if (treeReference.Operand != null)
                                        dispName = treeReference.Operand.AbsDispString;
                                }
                                if (string.IsNullOrEmpty(dispName))
                                {
                                    dispName = treeReference.Operand.Display();
                                }
                                if (string.IsNullOrEmpty(dispName))
                                {
                                    dispName = treeReference.Operand.Name;
                                }

                                writer.WriteAttributeString("RefId", "0");
                                writer.WriteAttributeString("DisplayName", dispName);                                
                            }
                            else
                            {
                                writer.WriteAttributeString("RefId", treeReference.Operand.RefId.ToString());
                                writer.WriteAttributeString("DisplayName", treeReference.Operand.Name);
                            }
                        }
                    }
                    else if (treeReference.Ident != null)
                    {
                        // The enclosing branch already requires an ident, so this branch runs
                        // whenever Operand is null. In absolute mode an empty ident name falls
                        // back to Display().
                        if (absoluteReferences)
                        {
                            writer.WriteAttributeString("RefId", "0");
                            string dispName = treeReference.Ident.Name;
                            if( string.IsNullOrEmpty( dispName ) )
                            {
                                dispName = treeReference.Ident.Display();
                            }
                            writer.WriteAttributeString("DisplayName", dispName);
                        }
                        else
                        {
                            writer.WriteAttributeString("RefId", treeReference.Ident.RefId.ToString());
                            writer.WriteAttributeString("DisplayName", treeReference.Ident.Name);
                        }
                    }

                    // Records the ident's runtime type through Type.ToString(), which gives the
                    // namespace-qualified type name. Ident is non-null here because the enclosing
                    // branch requires it.
                    writer.WriteAttributeString("IdentType", treeReference.Ident.GetType().ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the Layer attribute only for non-default layers, so a missing attribute means the
        /// default layer. The writer must not be null, and callers check the layer before calling.
        /// </summary>
        private void WriteXMLAttribute(IFLDLayer layer, XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (layer.ElementLayer != DOL.NetElement.Layer.Default)
            {
                writer.WriteAttributeString("Layer", layer.ElementLayer.ToString());
            }
        }

        /// <summary>
        /// Emits ViewInfo only when Start is true. Zero position or size values are left out, and
        /// only non-zero ones appear as attributes.
        /// </summary>
        private void WriteXml(IFLDViewInfo viewInfo, XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (!viewInfo.Start)
                return;

            writer.WriteStartElement("ViewInfo");
            writer.WriteAttributeString("Start", "true");
            if (viewInfo.XPos != 0)
                writer.WriteAttributeString("XPos", viewInfo.XPos.ToString());
            if (viewInfo.YPos != 0)
                writer.WriteAttributeString("YPos", viewInfo.YPos.ToString());
            if (viewInfo.Height != 0)
                writer.WriteAttributeString("Height", viewInfo.Height.ToString());
            if (viewInfo.Width != 0)
                writer.WriteAttributeString("Width", viewInfo.Width.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets the operand id and display name in one of two ways. In absolute mode it uses the
        /// absolute operand helper, which receives the ident, whether the compile unit's parent PLC
        /// is a plus PLC, and the reference's display name. Otherwise it uses GetOperandInfoForXML.
        /// RefId is written only when an id was produced, and DisplayName only when the helper sets
        /// the write flag.
        /// </summary>
        private void WriteOperand(IFLDReference reference, XmlWriter writer, bool absoluteReferences)
        {
            int? operandId;
            bool writeDisplayName;
            string displayName;
            if (absoluteReferences)
            {
                Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit = reference.Net.Dependency.CompileUnit;
                // Evaluates to false when the compile unit or its parent is missing. The
                // reference's Net and Dependency must still be non-null to reach the compile unit.
                bool isPlusPlc = compileUnit?.Parent != null && compileUnit.Parent.PLC.IsPlusPLC;
                AbsoluteOperandForTree.GetAbsoluteOperandInfoForXML(reference.Ident, isPlusPlc, reference.DisplayName, out operandId,
                    out writeDisplayName, out displayName);
            }
            else
                GetOperandInfoForXML(reference, out operandId, out writeDisplayName, out displayName);

            if (operandId != null)
                writer.WriteAttributeString("RefId", operandId.Value.ToString());

            if (writeDisplayName)
                writer.WriteAttributeString("DisplayName", displayName);
        }

        /// <summary>
        /// With an ident, RefId comes from the ident, and a display name is added only when that
        /// RefId is 0. For example, RefId 17 gives RefId="17" with no name, while RefId 0 gives
        /// RefId="0" plus the ident's name. Without an ident, RefId is 0 and the reference's own
        /// display name is written if it has one.
        /// </summary>
        private void GetOperandInfoForXML(IFLDReference reference, out int? operandId, out bool writeDisplayName, out string displayName)
        {
            // These defaults mean nothing is written unless one of the branches below sets a
            // value.
            operandId = null;
            writeDisplayName = false;
            displayName = null;

            if (reference.Ident != null)
            {
                operandId = reference.Ident.RefId;
                if (reference.Ident == null || reference.Ident.RefId == 0)
                {
                    writeDisplayName = true;
                    displayName = reference.Ident.Name;
                }
            }
            else
            {
                operandId = 0;
                if (reference.DisplayName != null)
                {
                    writeDisplayName = true; 
                    displayName = reference.DisplayName;
                }
            }
        }

        /// <summary>
        /// The Labels element appears only when the net has at least one label. Each label is
        /// written through the reference writer, so it appears as an ORef element, in the order the
        /// label collection's Values enumerates.
        /// </summary>
        protected void WriteXmlLabels(IFLDNet net, XmlWriter writer, bool absoluteReferences)
        {
            Version version = m_treeXmlVersion;
            if (net.Labels != null && net.Labels.Count > 0)
            {
                writer.WriteStartElement("Labels");
                foreach (IFLDLabel flduLabel in net.Labels.Values)
                    WriteXml((IFLDReference)flduLabel, writer, absoluteReferences);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Fills a node from a Node element; an element with any other name leaves the node
        /// untouched. NodeId, SourceCodeId and DbgInsType are reset to 0, -1 and empty before their
        /// attributes are read. Gate, Src, Dest and Negated keep their current values when absent.
        /// A malformed number, enum name or boolean makes the matching Parse call throw. Every path
        /// returns false.
        /// </summary>
        private bool ReadXml(IFLDNode node, XmlElement xe)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (xe == null)
                throw new ArgumentNullException("xe");

            if (xe.Name == "Node")
            {
                node.NodeId = 0;
                if (xe.HasAttribute("NodeId"))
                {
                    string strNodeId = xe.Attributes["NodeId"].Value;
                    if (strNodeId != null)
                        node.NodeId = int.Parse(strNodeId);
                }

                if (xe.HasAttribute("Gate"))
                {
                    string strGate = xe.Attributes["Gate"].Value;
                    // The gate is parsed by enum member name, so the text must match a
                    // GateTypeInternal name exactly, including case.
                    if (strGate != null)
                        node.GateType = (GateTypeInternal)Enum.Parse(typeof(GateTypeInternal), strGate);
                    else
                        node.GateType = GateTypeInternal.Undef;
                }

                // -1 is the value the writer treats as "no source code index", so an absent SCIdx
                // leaves the node in the same state the writer skipped.
                node.SourceCodeId = -1;
                if (xe.HasAttribute("SCIdx"))
                {
                    string strSourceCodeId = xe.Attributes["SCIdx"].Value;
                    if (strSourceCodeId != null)
                        node.SourceCodeId = int.Parse(strSourceCodeId);
                }

                node.DbgInsType = string.Empty;
                if (xe.HasAttribute("InsType"))
                {
                    string strInsType = xe.Attributes["InsType"].Value;
                    if (strInsType != null)
                        node.DbgInsType = strInsType;
                }

                if (xe.HasAttribute("Src"))
                {
                    string strSrc = xe.Attributes["Src"].Value;
                    if (strSrc != null)
                        node.SrcType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)Enum.Parse(typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass), strSrc);
                    else
                        node.SrcType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
                }

                if (xe.HasAttribute("Dest"))
                {
                    string strDest = xe.Attributes["Dest"].Value;
                    if (strDest != null)
                        node.DestType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)Enum.Parse(typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass), strDest);
                    else
                        node.DestType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
                }

                if (xe.HasAttribute("Negated"))
                {
                    string strNegated = xe.Attributes["Negated"].Value;
                    if (strNegated != null)
                        node.Negated = bool.Parse(strNegated);
                }

                // The XmlElement indexer returns only the first child element named ORef, so any
                // further ORef children are ignored.
                XmlElement xeORef = xe["ORef"];
                if (xeORef != null)
                {
                    ReadXmlORef(node, xeORef);
                }

                // Each element under Sons becomes a new son, appended in document order, so the
                // sibling order in the file becomes the son order in the tree.
                XmlElement xeSons = xe["Sons"];
                if (xeSons != null)
                {
                    foreach( XmlElement xeSon in xeSons )
                    {
                        if( xeSon != null)
                        {
                            // The son is appended before it is read, so it is already in the tree
                            // when its own ORef reads node.Tree.Net.
                            IFLDNode son = new Node(node.Tree);
                            node.AppendSon(son);
                            ReadXml( son, xeSon);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a reference only when the compile unit has a parent and the element has a
        /// DisplayName. The new reference has no ident and only the display name, and its RefId
        /// attribute is not read. It is created in Append mode with -1 as the last argument and
        /// then attached to the node.
        /// </summary>
        private void ReadXmlORef(IFLDNode node, XmlElement xe)
        {
            IFLDNet net = node.Tree.Net;
            if (net.Dependency.CompileUnit.Parent != null && xe.HasAttribute("DisplayName"))
            {
                string strDisplayName = xe.Attributes["DisplayName"].Value;

                int uId = 0;
                if (xe.HasAttribute("UId"))
                    uId = int.Parse(xe.Attributes["UId"].Value);

                // A missing UId, or UId="0", takes a fresh id from the net. For example, <ORef
                // DisplayName="x"/> gets whatever NextUID() returns.
                if (uId == 0)
                    uId = net.NextUID();

                IFLDReference flduRef = net.NetBuilder.CreateReference(uId, BuilderHelper.ElementAddMode.Append, -1);
                flduRef.Ident = null;
                flduRef.DisplayName = strDisplayName;

                node.SetFLDRef(flduRef);
            }
        }

        // export only functions

        protected void WriteXml(IFLDReference reference, XmlWriter writer, bool absoluteReferences = false)
        {
            // A null writer throws, while a null reference produces no output at all.
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (reference != null)
            {
                writer.WriteStartElement("ORef");
                // UId, operand, layer and conversion attributes are all written before the
                // optional ViewInfo child, because XmlWriter accepts attributes only before child
                // content.
                writer.WriteAttributeString("UId", reference.UId.ToString());

                WriteOperand(reference, writer, absoluteReferences);

                if (reference.Layer != null)
                    WriteXMLAttribute(reference.Layer, writer);

                // The conversion type is written by enum name and only when it is not None.
                if (reference.ConversionType != PlcLanguages.FLGraphicEditor.ConversionType.None)
                    writer.WriteAttributeString("Conversion", reference.ConversionType.ToString());

                // ViewInfo is written only for references whose net is routed and that carry view
                // info.
                if (reference.Net != null && reference.Net.Routed)
                    if (reference.ViewInfo != null)
                        WriteXml(reference.ViewInfo, writer);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes into an in-memory StringWriter with two-space indentation. The XML writer is
        /// flushed before the text is read, so buffered output is included in the returned string.
        /// </summary>
        private string DoWriteDebugXmlToString(IFLDTree tree, bool writeAwlToTreeDI, bool absoluteReferences, bool printTree, bool printZIOrder)
        {
            if (tree == null)
                throw new ArgumentNullException("tree");

            string result;
            using (TextWriter tw = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(tw))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 2;
                    DoWriteXml(tree, writer, writeAwlToTreeDI, absoluteReferences, printTree, printZIOrder);
                    writer.Flush();
                    result = tw.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Throws NetException when the tree has no net, because the name, language and labels all
        /// come from the net. The element order is Tree attributes, Labels, the top-level node
        /// chain, an optional printed tree as CDATA, and optional ordering text.
        /// </summary>
        private void DoWriteXml(IFLDTree tree, XmlTextWriter writer, bool writeAwlToTreeDI, bool absoluteReferences, bool printTree, bool printZIOrder)
        {
            if (tree == null)
                throw new ArgumentNullException("tree");

            if (writer == null)
                throw new ArgumentNullException("writer");

            if (tree.Net == null)
                throw new NetException("This tree has to know it's net to be written.");

            IFLDNet net = tree.Net;
            writer.WriteStartElement("Tree");

            // A net without a name still gets a Name attribute, with an empty value.
            string strName = string.Empty;
            if (net.Name != null)
                strName = net.Name.ToString();

            writer.WriteAttributeString("Name", strName);
            writer.WriteAttributeString("lang", net.Language.ToString());

            // Routed is always written as "true", whatever the net's own Routed value is.
            writer.WriteAttributeString("Routed", "true");

            WriteXmlLabels(net, writer, absoluteReferences);

            // The node writer also writes every right sibling of the root, so all top-level nodes
            // appear as consecutive Node children; DoReadXml chains them back the same way.
            if (tree.Root != null)
                DoWriteXml(tree.Root, writer, writeAwlToTreeDI, absoluteReferences);

            if (printTree)
            {
                string printedString = PrintTree.GetPrintedDefaultTree(tree);
                // Each printed line is indented by four spaces and the block is framed by line
                // breaks. For example, "A\r\nB" becomes "\r\n\r\n    A\r\n    B\r\n". Output that
                // is empty or only whitespace is skipped.
                if (!String.IsNullOrWhiteSpace(printedString))
                    writer.WriteCData("\r\n\r\n    " + printedString.Replace("\r\n", "\r\n    ") + "\r\n");
            }

            if (printZIOrder)
                PrintZIOrder(tree, writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds text lines listing part, wire, reference, node and combined ids in ZI order, plus
        /// powerline and editor orders, and writes them as one indented CDATA block. An
        /// InvalidOperationException raised while reading the orders is caught and its message
        /// written instead, so the surrounding Tree element is still closed.
        /// </summary>
        private void PrintZIOrder(IFLDTree tree, XmlTextWriter writer)
        {
            try
            {
                IFLDZIOrderFromNode ziOrder = tree.GetZIOrder(false);
                if (ziOrder != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Part ZI order: " + GetString(ziOrder.GetUIdsOfPartsInZIOrder()));
                    sb.AppendLine("Wire ZI order: " + GetString(ziOrder.GetUIdsOfWiresInZIOrder()));
                    sb.AppendLine("References ZI order: " + GetString(ziOrder.GetUIdsOfReferencesInZIOrder()));
                    sb.AppendLine("Node Id in ZI order: " + GetNodeIdString(ziOrder.GetAllNodesInZIOrder()));
                    sb.AppendLine("All UIds in ZI order: " + GetString(ziOrder.GetAllUIdsInZIOrder()));
                    sb.AppendLine();
                    sb.AppendLine("Powerline order: " + GetString(ziOrder.GetUIdsOfPartsInPowerlineOrder()));
                    // The tree is non-null here, so this passes the tree's net, which the callee
                    // also accepts when it is null.
                    PrintZIOrderOfPartsConnectedToPowerline(tree?.Net, ziOrder, sb);
                    sb.AppendLine();
                    sb.AppendLine("Wire Editor order: " + GetString(ziOrder.GetUIdsOfWiresInEditorOrder()));
                    sb.AppendLine("Reference Editor order: " + GetString(ziOrder.GetUIdsOfReferencesInEditorOrder()));
                    string printedString = sb.ToString();
                    if (!String.IsNullOrWhiteSpace(printedString))
                        writer.WriteCData("\r\n\r\n    " + printedString.Replace("\r\n", "\r\n    ") + "\r\n");
                }
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is caught here; any other exception from the
                // ordering calls propagates to the caller.
                writer.WriteCData("Message=" + ex.Message);
            }
        }

        /// <summary>
        /// A null sequence gives an empty string; otherwise the node ids are joined by GetString in
        /// sequence order.
        /// </summary>
        private string GetNodeIdString(IEnumerable<IFLDNode> enumerable)
        {
            if (enumerable != null)
                return GetString(enumerable.Select(a => a.NodeId));

            return String.Empty;
        }

        // This method has no practical use in production code, but it might help analyzing problems
        private void PrintZIOrderOfPartsConnectedToPowerline(IFLDNet net, IFLDZIOrderFromNode ziOrder, StringBuilder sb)
        {
            // Returns without output when the net, its access helper or the powerline wire is
            // missing, or when the wire has no connections.
            IFLDWire powerlineWire = net?.AccessHelper?.GetPowerlineWire();
            if (powerlineWire != null && powerlineWire.AccessHelper.ConnectionCount > 0)
            {
                // Collects each part UId on the powerline once, even when one part has several
                // connections to the wire.
                List<int> uIdsOfPartsConnectedToPowerline = new List<int>();
                foreach (IFLDPartConnection partConnection in
                  from IFLDWireConnection wireConnection in powerlineWire.Connections
                  where wireConnection?.AsPartConnection?.Part != null
                  select wireConnection.AsPartConnection)
                {
                    if (!uIdsOfPartsConnectedToPowerline.Contains(partConnection.Part.UId))
                        uIdsOfPartsConnectedToPowerline.Add(partConnection.Part.UId);
                }
                if (uIdsOfPartsConnectedToPowerline.Count > 0)
                {
                    // Keeps the powerline order but drops parts that are not directly connected.
                    // For example, an order of 5, 7, 9 with connected parts {9, 5} prints "5, 9".
                    List<int> filteredPowerlineUIdsInZIOrder = new List<int>();
                    foreach (int uIdPowerlineZIOrder in ziOrder.GetUIdsOfPartsInPowerlineOrder())
                    {
                        if (uIdsOfPartsConnectedToPowerline.Contains(uIdPowerlineZIOrder))
                            filteredPowerlineUIdsInZIOrder.Add(uIdPowerlineZIOrder);
                    }
                    if (filteredPowerlineUIdsInZIOrder.Count > 0)
                        sb.AppendLine("Filtered Powerline order: " + GetString(filteredPowerlineUIdsInZIOrder));
                }
            }
        }

        /// <summary>
        /// Joins the values with ", " and no trailing separator. For example, [3, 8, 12] gives "3,
        /// 8, 12", and a null or empty sequence gives an empty string.
        /// </summary>
        private string GetString(IEnumerable<int> enumerable)
        {
            StringBuilder sb = new StringBuilder();
            if (enumerable != null)
            {
                foreach (int i in enumerable)
                {
                    if (sb.Length > 0)
                        sb.Append(", ");
                    sb.Append(i.ToString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes one Node element, with its first son's chain nested inside Sons. After closing
        /// the element it recurses into the right sibling, so a whole sibling chain becomes
        /// consecutive Node elements. The recursion depth grows with both nesting depth and sibling
        /// count.
        /// </summary>
        private void DoWriteXml(IFLDNode node, XmlTextWriter writer, bool writeAwlToTreeDI = false, bool absoluteReferences = false)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (node == null)
                throw new ArgumentNullException("node");

            writer.WriteStartElement("Node");

            if (node.GateType != GateTypeInternal.Undef)
            {
                string gateName = null;

                // The gate object's name is preferred. A Joker without a gate object is written as
                // "??", and any other type by its enum name.
                if (node.Gate != null)
                    gateName = node.Gate.Name;
                else if (node.GateType == GateTypeInternal.Joker)
                    gateName = "??";
                else
                    gateName = node.GateType.ToString();

                writer.WriteAttributeString("Gate", gateName);
            }

            if (node.Gate != null && node.Gate.Type == GateTypeInternal.CallBox && absoluteReferences == false)
            {
                string partType = "unknown/ToDo";

                if (node.PartAttributes != null)
                {
                    if (node.PartAttributes.BlockIfIsFcOrSFc())
                        partType = CallBoxUsage.FunctionCall.ToString();
                    else if (node.PartAttributes.BlockIfIsFbOrSFb())
                    {
                        // The instance ident is taken from the second son, the first son's right
                        // sibling; any missing link yields null.
                        IIdent instanceIdent = node?.First?.Right?.TreeReference?.Ident;
                        partType = CallBoxUsageFactory.GetCallBoxUsage((IBlockInterfaceInfoInternal)node.PartAttributes.BlockIF, instanceIdent).ToString();
                    }
                }
                
                    writer.WriteAttributeString("CallType", partType);
            }
                
            // Negated is written only when true, and the reader leaves the value unchanged when
            // the attribute is absent.
            if (node.Negated)
                writer.WriteAttributeString("Negated", "true");

            if (node.NodeId != 0)
                writer.WriteAttributeString("NodeId", node.NodeId.ToString());

            // SCIdx and InsType are written only when the flag is set and the node is an AWL node.
            // An SCIdx of -1 and an empty InsType are left out.
            if (writeAwlToTreeDI)
            {
                if (node is IFLDAwlNode)
                {
                    IFLDAwlNode awlNode = (IFLDAwlNode)node;
                    if (awlNode.SourceCodeId != -1)
                        writer.WriteAttributeString("SCIdx", awlNode.SourceCodeId.ToString());

                    if (!string.IsNullOrEmpty(awlNode.DbgInsType))
                        writer.WriteAttributeString("InsType", awlNode.DbgInsType);
                }
            }

            // UId is taken from PartKey first, then the tree reference's FLDRefID, then WireKey,
            // else "0". For example, PartKey 0, no reference and WireKey 42 give UId="42". PartKey
            // and WireKey are still written separately below.
            if (node.PartKey != 0)
                writer.WriteAttributeString("UId", node.PartKey.ToString());
            else if (node.TreeReference != null)
                writer.WriteAttributeString("UId", node.TreeReference.FLDRefID.ToString());
            else if (node.WireKey != 0)
                writer.WriteAttributeString("UId", node.WireKey.ToString());
            else
                writer.WriteAttributeString("UId", "0");

            writer.WriteAttributeString("PartKey", node.PartKey.ToString());
            writer.WriteAttributeString("WireKey", node.WireKey.ToString());
            // The layer is written by its String form, and only when it is not None.
            if (node.Layer != null && node.Layer.ElementLayer != PlcLanguages.FLGraphicEditor.ElementLayer.None)
            {
                writer.WriteAttributeString("Layer", node.Layer.String);
            }

            // Written only for invisible nodes, so the value is always bool.ToString() of false,
            // "False".
            if (!node.Visible)
            {
                writer.WriteAttributeString("Visible", node.Visible.ToString());
            }

            WriteXmlSrcAndDest(node, writer);

            // DictId appears only for positive comment ids.
            if (node.CommentId > 0)
            {
                writer.WriteAttributeString("DictId", node.CommentId.ToString());
            }

            // The reference becomes a child element, so it must come after every attribute of the
            // Node element.
            if (node.TreeReference != null)
            {
                WriteXmlORef(node.TreeReference, writer, absoluteReferences);
            }

            // Only the first son is passed in; the recursion writes that son's right siblings
            // inside the same Sons element.
            if (node.First != null)
            {
                writer.WriteStartElement("Sons");
                DoWriteXml(node.First, writer, writeAwlToTreeDI, absoluteReferences);
                writer.WriteEndElement();
            }

            // The node is closed before its sibling is written, so siblings come out as peers
            // rather than nested elements.
            writer.WriteEndElement();
            IFLDNode right = node; // cppTestTool-SuppressMessages CTT999:ArgumentMayBeNullButIsNot
            if (right.Right != null)
            {
                right = right.Right;
                DoWriteXml(right, writer, writeAwlToTreeDI, absoluteReferences);
            }
        }

        /// <summary>
        /// Writes a DebugTree element to a UTF-8 file, with the root chain inside a Root element,
        /// using the default node options of no AWL data and relative references. Close flushes the
        /// output and releases the file.
        /// </summary>
        private void DoWriteDebugXmlFromRoot(IFLDTree tree, string path_out)
        {
            if (tree == null)
                throw new ArgumentNullException("tree");

            XmlTextWriter writer = new XmlTextWriter(path_out, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("DebugTree");

            if (tree.Root != null)
            {
                writer.WriteStartElement("Root");
                DoWriteXml(tree.Root, writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Close();
        }

        /// <summary>
        /// Writes every root under Roots when the list is non-empty, otherwise the single Root.
        /// Bails and UnresolvedWires are written whenever their collections are non-null, so an
        /// empty collection gives an empty element. Each listed node also brings its right siblings
        /// with it.
        /// </summary>
        private void DoWriteDebugXml(IFLDFldToTree fldToTree, string path_out)
        {
            if (fldToTree == null)
                throw new ArgumentNullException("fldToTree");

            XmlTextWriter writer = new XmlTextWriter(path_out, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("DebugTree");

            if (fldToTree.Roots != null && fldToTree.Roots.Count > 0)
            {
                writer.WriteStartElement("Roots");

                foreach (IFLDNode root in fldToTree.Roots)
                {
                    writer.WriteStartElement("Root");
                    DoWriteXml(root, writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            else if (fldToTree.Root != null)
            {
                writer.WriteStartElement("Root");
                DoWriteXml(fldToTree.Root, writer);
                writer.WriteEndElement();
            }

            if (fldToTree.Bails != null)
            {
                writer.WriteStartElement("Bails");
                foreach (IFLDNode bail in fldToTree.Bails)
                {
                    writer.WriteStartElement("Bail");
                    DoWriteXml(bail, writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (fldToTree.UnresolvedNodesOfWires != null)
            {
                writer.WriteStartElement("UnresolvedWires");
                foreach (IFLDNode unresolvedwire in fldToTree.UnresolvedNodesOfWires)
                {
                    writer.WriteStartElement("UnresolvedWire");
                    DoWriteXml(unresolvedwire, writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Close();
        }

        /// <summary>
        /// A null or empty string returns true without changing the tree. A document whose root
        /// element is not Tree throws ArgumentException. Otherwise the net's name and the compile
        /// unit's programming language are set from the attributes, each top-level Node element is
        /// read, and the method returns true.
        /// </summary>
        private bool DoReadXml(IFLDTree tree, string strXml)
        {
            if (tree == null)
                throw new ArgumentNullException("tree");

            if (String.IsNullOrEmpty(strXml))
                return true;

            // The document is loaded through SecureXmlDocument rather than a plain XmlDocument.
            XmlDocument doc = new SecureXmlDocument();
            doc.Load(new StringReader(strXml));
            XmlElement xeTree = doc.DocumentElement;

            if (xeTree.Name.Equals("Tree"))
            {
                IFLDNet net = tree.Net;

                if (xeTree.HasAttribute("Name"))
                    net.Name = xeTree.Attributes["Name"].Value;

                if (xeTree.HasAttribute("lang"))
                {
                    string strProgrammingLanguage = xeTree.Attributes["lang"].Value;
                    // The language text must match a ProgrammingLanguage enum name, or Enum.Parse
                    // throws.
                    net.Dependency.CompileUnit.ProgrammingLanguage =
                      (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)Enum.Parse(typeof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage),
                                                                                                     strProgrammingLanguage);
                }

                IFLDNode previousNode = null;
                // Only Node elements are read here; Labels and any other child elements written by
                // the writer are skipped.
                foreach (XmlElement xe in xeTree.ChildNodes)
                {
                    if (xe != null)
                    {
                        if (xe.Name == "Node")
                        {
                            IFLDNode iflduNode = new Node(tree);
                            // Each new node is linked both ways with the previous one, rebuilding
                            // the right-sibling chain that the writer flattened.
                            if (previousNode != null)
                                previousNode.Right = iflduNode;

                            iflduNode.Left = previousNode;

                            // An existing root is kept; the first node read becomes the root only
                            // when the tree has none.
                            if (tree.Root == null)
                                tree.Root = iflduNode;

                            previousNode = iflduNode;

                            // The node is linked into the chain before it is read, so its position
                            // is fixed before its sons are added.
                            ReadXml(iflduNode, xe);
                        }
                    }
                }
            }
            else
                throw new ArgumentException("Expecting <Tree>", "tree");
            return true;
        }

        /// <summary>
        /// Each public entry point creates a new instance, so no state carries over between calls.
        /// </summary>
        public static string WriteDebugXmlToString(IFLDTree tree, bool writeAwlToTreeDI = false, bool absoluteReferences = false, bool printTree = false, bool printZIOrder = false)
        {
            TreeSerializer writer = new TreeSerializer();

            return writer.DoWriteDebugXmlToString(tree, writeAwlToTreeDI, absoluteReferences, printTree, printZIOrder);
        }

        /// <summary>
        /// The output is written into the caller's writer, and the caller keeps ownership of it,
        /// including flushing and closing.
        /// </summary>
        public static void WriteXml(IFLDTree tree, XmlTextWriter writer, bool writeAwlToTreeDI = false, bool absoluteReferences = false, bool printTree = false, bool printZIOrder = false)
        {
            TreeSerializer roundTripper = new TreeSerializer();

            roundTripper.DoWriteXml(tree, writer, writeAwlToTreeDI, absoluteReferences, printTree, printZIOrder);
        }

        /// <summary>
        /// Writes the node and, through the recursion, all of its right siblings, not just the
        /// single node.
        /// </summary>
        public static void WriteXml(IFLDNode node, XmlTextWriter writer, bool writeAwlToTreeDI = false, bool absoluteReferences = false)
        {
            TreeSerializer writer2 = new TreeSerializer();

            writer2.DoWriteXml(node, writer, writeAwlToTreeDI, absoluteReferences);
        }

        public static void WriteDebugXmlFromRoot(IFLDTree tree, string path_out)
        {
            TreeSerializer writer = new TreeSerializer();

            writer.DoWriteDebugXmlFromRoot(tree, path_out);
        }

        public static void WriteDebugXml(IFLDFldToTree fldToTree, string path_out)
        {
            TreeSerializer writer = new TreeSerializer();

            writer.DoWriteDebugXml(fldToTree, path_out);
        }

        /// <summary>
        /// Returns the result of DoReadXml, which is true for both an empty input and a successful
        /// read.
        /// </summary>
        public static bool ReadXml(IFLDTree tree, string strXml)
        {
            TreeSerializer reader = new TreeSerializer();

            return reader.DoReadXml(tree, strXml);
        }
    }
}
