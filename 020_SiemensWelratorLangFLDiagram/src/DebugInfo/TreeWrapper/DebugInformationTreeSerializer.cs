/*
 * Writes a debug-information tree as XML: a Tree element with name, language, a fixed Routed flag
 * and the net's labels, then the root node. Each node becomes a Node element holding the gate, the
 * call type, flags, UId, keys, layer, visibility, source and destination types, the extras for V12
 * classic nodes, a reference element and a nested Sons element. Siblings are written by recursing
 * on Right after the node's element is closed, so they appear as peer Node elements. With
 * absoluteReferences set, reference IDs are written as 0 with display names instead of real IDs,
 * and CallType is left out. The IdentType text comes from a function that the caller can replace.
 */
using System;
using System.IO;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper
{
    internal class DebugInformationTreeSerializer : TreeSerializer
    {
        /// <summary>
        /// Never null after construction; it receives the ident, which may be null.
        /// </summary>
        private Func<IIdent, string> m_OverrideIdentTypeToString;

        public DebugInformationTreeSerializer(Func<IIdent, string> overrideIdentTypeToString = null)
        {
            // By default the ident's full runtime type name is used.
            m_OverrideIdentTypeToString = overrideIdentTypeToString ?? BasicIdentTypeToString;
        }

        /// <summary>
        /// Writes the node, its whole son subtree and then every sibling to its right.
        /// </summary>
        private void WriteXml(
            DebugInformationNodeBase node,
            XmlTextWriter writer,
            bool absoluteReferences)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");

            if (writer == null)
                throw new System.ArgumentNullException("writer");

            writer.WriteStartElement("Node");

            // Undef gates get no Gate attribute; an empty name falls back to "??" for Joker and to
            // the enum name for any other gate.
            if (node.GateType != GateTypeInternal.Undef)
            {
                string gateName = node.GateName;
                if (string.IsNullOrEmpty(gateName))
                {
                    if (node.GateType == GateTypeInternal.Joker)
                    {
                        gateName = "??";
                    }
                    else
                    {
                        gateName = node.GateType.ToString();
                    }
                }

                writer.WriteAttributeString("Gate", gateName);
            }

            if ((node.GateType == GateTypeInternal.CallBox) && !absoluteReferences)
            {
                string callType = "unknown/ToDo";
                if (node.PartAttributes != null)
                {
                    if (node.PartAttributes.BlockIfIsFcOrSFc())
                    {
                        callType = CallBoxUsage.FunctionCall.ToString();
                    }
                    else if (node.PartAttributes.BlockIfIsFbOrSFb())
                    {
                        // The FB/SFB usage is derived from the block interface and from the ident
                        // referenced by the node's second son (First.Right); any missing link
                        // gives a null ident.
                        var ident = node?.First?.Right?.TreeReference?.Ident;
                        callType = CallBoxUsageFactory.GetCallBoxUsage((IBlockInterfaceInfoInternal)node.PartAttributes.BlockIF, ident).ToString();
                    }
                }

                writer.WriteAttributeString("CallType", callType);
            }

            if (node.Negated)
            {
                writer.WriteAttributeString("Negated", "true");
            }

            // Zero NodeIds are omitted.
            if (node.NodeId != 0)
            {
                writer.WriteAttributeString("NodeId", node.NodeId.ToString());
            }

            // UId takes the first available of PartKey, FLDRefID and WireKey; for example, PartKey
            // 0 with a reference whose FLDRefID is 42 gives UId "42" even when WireKey is 7. Both
            // keys are also written raw below.
            if (node.PartKey != 0)
            {
                writer.WriteAttributeString("UId", node.PartKey.ToString());
            }
            else if (node.TreeReference != null)
            {
                writer.WriteAttributeString("UId", node.TreeReference.FLDRefID.ToString());
            }
            else if (node.WireKey != 0)
            {
                writer.WriteAttributeString("UId", node.WireKey.ToString());
            }
            else
            {
                writer.WriteAttributeString("UId", "0");
            }

            writer.WriteAttributeString("PartKey", node.PartKey.ToString());
            writer.WriteAttributeString("WireKey", node.WireKey.ToString());

            // The Underground layer is the default and is not written.
            if (node.Layer != null && node.Layer.ElementLayer != ElementLayer.Underground)
            {
                writer.WriteAttributeString("Layer", node.Layer.String);
            }

            // Written only when false, so the value is always "False".
            if (!node.Visible)
            {
                writer.WriteAttributeString("Visible", node.Visible.ToString());
            }

            // Every attribute has to be written before the first child element of Node, so the
            // extra attributes come before the child nodes, ORef and Sons.
            WriteXmlSrcAndDest(node, writer);
            WriteAdditionalXmlAttributes(node, writer);
            WriteAdditionalXmlChildNodes(node, writer);

            if (node.TreeReference != null)
            {
                WriteXmlORef(node, writer, absoluteReferences);
            }

            // Only First is passed in; its siblings follow through the Right recursion, so all
            // sons end up inside this one Sons element.
            if (node.First != null)
            {
                writer.WriteStartElement("Sons");
                WriteXml(node.First, writer, absoluteReferences);
                writer.WriteEndElement();
            }

            // Closes this node before moving to the right sibling, so siblings become peers and
            // not children; each sibling adds one recursion level.
            writer.WriteEndElement();

            var sonNode = node;
            if (sonNode.Right != null)
            {
                sonNode = sonNode.Right;
                WriteXml(sonNode, writer, absoluteReferences);
            }
        }

        private void WriteXmlSrcAndDest(DebugInformationNodeBase node, XmlTextWriter writer)
        {
            // Types are written only for nodes with part attributes, and Undef and Unknown are
            // skipped.
            if ((node.PartAttributes != null) &&
                (node.SrcType != TypeClass.Undef) && (node.SrcType != TypeClass.Unknown))
            {
                writer.WriteAttributeString("Src", node.SrcType.ToString());
            }

            if ((node.PartAttributes != null) &&
                (node.DestType != TypeClass.Undef) && (node.DestType != TypeClass.Unknown))
            {
                writer.WriteAttributeString("Dest", node.DestType.ToString());
            }
        }

        /// <summary>
        /// Picks one element: a reference the net knows goes through the base serializer, an
        /// AWLRefID above 0 gives ORef, and otherwise a node with an ident gives Ident. Nothing is
        /// written when none of these applies.
        /// </summary>
        private void WriteXmlORef(DebugInformationNodeBase node, XmlTextWriter writer, bool absoluteReferences)
        {
            if (node.TreeReference.DebugInformationFLDRef != null)
            {
                // block reference element
                base.WriteXml(node.TreeReference.DebugInformationFLDRef.GetFLDReference(), writer, absoluteReferences);
                // Version-specific DI is added only in this branch, after the base serializer has
                // written the reference.
                WriteAdditionalORefXmlChildNodes(node, writer);
            }
            else if (node.TreeReference.AWLRefID > 0)
            {
                writer.WriteStartElement("ORef");
                writer.WriteAttributeString("UId", node.TreeReference.AWLRefID.ToString());
                if (node.TreeReference.Operand != null)
                {
                    // Labels use their name as DisplayName in both modes; only RefId changes.
                    var label = node.TreeReference.Operand as ILabel;
                    if (label != null)
                    {
                        if (absoluteReferences)
                        {
                            writer.WriteAttributeString("RefId", "0");
                            writer.WriteAttributeString("DisplayName", label.Name);
                        }
                        else
                        {
                            writer.WriteAttributeString("RefId", node.TreeReference.Operand.RefId.ToString());
                            writer.WriteAttributeString("DisplayName", label.Name);
                        }
                    }
                    else
                    {
                        // In absolute mode the display name falls back from AbsDispString to
                        // Display() to Name, taking the first one that is not empty.
                        if (absoluteReferences)
                        {
                            string displayName = null;
                            if (string.IsNullOrEmpty(displayName))
                            {
                                if (node.TreeReference.Operand != null)
                                {
                                    displayName = node.TreeReference.Operand.AbsDispString;
                                }
                            }

                            if (string.IsNullOrEmpty(displayName))
                            {
                                displayName = node.TreeReference.Operand.Display();
                            }

                            if (string.IsNullOrEmpty(displayName))
                            {
                                displayName = node.TreeReference.Operand.Name;
                            }

                            writer.WriteAttributeString("RefId", "0");
                            writer.WriteAttributeString("DisplayName", displayName);
                        }
                        else
                        {
                            writer.WriteAttributeString("RefId", node.TreeReference.Operand.RefId.ToString());
                            writer.WriteAttributeString("DisplayName", node.TreeReference.Operand.Name);
                        }
                    }
                }
                else if (node.TreeReference.Ident != null)
                {
                    if (absoluteReferences)
                    {
                        writer.WriteAttributeString("RefId", "0");
                        writer.WriteAttributeString("DisplayName", node.TreeReference.Ident.Name);
                    }
                    else
                    {
                        writer.WriteAttributeString("RefId", node.TreeReference.Ident.RefId.ToString());
                        writer.WriteAttributeString("DisplayName", node.TreeReference.Ident.Name);
                    }
                }

                writer.WriteEndElement();
            }
            // has usage or address ident
            else if (node.HasIdent)
            {
                writer.WriteStartElement("Ident");
                // Same operand and label rules as the ORef branch, written into an Ident element.
                if (node.TreeReference.Operand != null)
                {
                    var label = node.TreeReference.Operand as ILabel;
                    if (label != null)
                    {
                        if (absoluteReferences)
                        {
                            writer.WriteAttributeString("RefId", "0");
                            writer.WriteAttributeString("DisplayName", label.Name);
                        }
                        else
                        {
                            writer.WriteAttributeString("RefId", node.TreeReference.Operand.RefId.ToString());
                            writer.WriteAttributeString("DisplayName", label.Name);
                        }
                    }
                    else
                    {
                        if (absoluteReferences)
                        {
                            string displayName = string.Empty;
                            if (string.IsNullOrEmpty(displayName))
                            {
                                if (node.TreeReference.Operand != null)
                                {
                                    displayName = node.TreeReference.Operand.AbsDispString;
                                }
                            }

                            if (string.IsNullOrEmpty(displayName))
                            {
                                displayName = node.TreeReference.Operand.Display();
                            }

                            if (string.IsNullOrEmpty(displayName))
                            {
                                displayName = node.TreeReference.Operand.Name;
                            }

                            writer.WriteAttributeString("RefId", "0");
                            writer.WriteAttributeString("DisplayName", displayName);
                        }
                        else
                        {
                            writer.WriteAttributeString("RefId", node.TreeReference.Operand.RefId.ToString());
                            writer.WriteAttributeString("DisplayName", node.TreeReference.Operand.Name);
                        }
                    }
                }
                else if (node.TreeReference.Ident != null)
                {
                    if (absoluteReferences)
                    {
                        writer.WriteAttributeString("RefId", "0");
                        // In absolute mode an ident without a name falls back to Display().
                        string displayName = node.TreeReference.Ident.Name;
                        if (string.IsNullOrEmpty(displayName))
                        {
                            displayName = node.TreeReference.Ident.Display();
                        }

                        writer.WriteAttributeString("DisplayName", displayName);
                    }
                    else
                    {
                        writer.WriteAttributeString("RefId", node.TreeReference.Ident.RefId.ToString());
                        writer.WriteAttributeString("DisplayName", node.TreeReference.Ident.Name);
                    }
                }

                // Always written in the Ident element; with the default converter a null ident
                // gives an empty string.
                writer.WriteAttributeString("IdentType", m_OverrideIdentTypeToString(node.TreeReference.Ident));
                writer.WriteEndElement();
            }
        }

        private string BasicIdentTypeToString(IIdent ident)
        {
            return ident?.GetType()?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Only DebugInformationNodeClassicV12_0 nodes get extras; other node types add nothing
        /// here or in the two helpers below.
        /// </summary>
        private void WriteAdditionalXmlAttributes(DebugInformationNodeBase node, XmlTextWriter writer)
        {
            var v12ClassicNode = node as DebugInformationNodeClassicV12_0;
            if (v12ClassicNode != null)
            {
                WriteAdditionalXmlAttributesV12Classic(v12ClassicNode, writer);
            }
        }

        private void WriteAdditionalXmlChildNodes(DebugInformationNodeBase node, XmlTextWriter writer)
        {
            var v12ClassicNode = node as DebugInformationNodeClassicV12_0;
            if (v12ClassicNode != null)
            {
                WriteAdditionalXmlChildNodesV12Classic(v12ClassicNode, writer);
            }
        }

        private void WriteAdditionalORefXmlChildNodes(DebugInformationNodeBase node, XmlTextWriter writer)
        {
            var v12ClassicNode = node as DebugInformationNodeClassicV12_0;
            if (v12ClassicNode != null)
            {
                WriteAdditionalORefXmlChildNodesV12Classic(v12ClassicNode, writer);
            }
        }

        /// <summary>
        /// Comma-joined list; for example, UIds 3 and 8 give "3, 8", and an empty collection gives
        /// an empty attribute.
        /// </summary>
        private void WriteAssociatedFldPartsAttribute(DebugInformationNodeBase node, XmlTextWriter writer)
        {
            string knownFldUIdString = "";
            foreach (var uid in node.FldParts.UIds)
            {
                if (knownFldUIdString.Length > 0)
                {
                    knownFldUIdString += ", ";
                }

                knownFldUIdString += uid.ToString();
            }

            writer.WriteAttributeString("KnownFldUIds", knownFldUIdString);
        }

        private void WriteAdditionalXmlAttributesV12Classic(DebugInformationNodeClassicV12_0 node, XmlTextWriter writer)
        {
            // Each nullable flag is written as an empty string when it has no value.
            writer.WriteAttributeString("PartDIValidForKop", node.PartDIValidForKop == null ? string.Empty : node.PartDIValidForKop.Value.ToString());
            writer.WriteAttributeString("WireDIValidForKop", node.WireDIValidForKop == null ? string.Empty : node.WireDIValidForKop.Value.ToString());
            writer.WriteAttributeString("IsOrDependent", node.OrDependent == null ? string.Empty : node.OrDependent.Value.ToString());

            WriteAssociatedFldPartsAttribute(node, writer);

            // Each entry is written as "[key,uid,SAC]"; for example, key 2 with a statement of UId
            // 15 gives "[2,15,SAC]", and entries are separated by ", ".
            string known = "";
            foreach (var nAwlUid in node.AwlStatements)
            {
                if (known.Length > 0)
                {
                    known += ", ";
                }

                known += "[" + nAwlUid.Key.ToString() + ",";
                var stm = nAwlUid.Value.AwlStatement;
                var rfr = nAwlUid.Value.AwlReference;
                // The UId is taken only when exactly one of the statement and the reference is
                // set; otherwise the middle field stays empty, as in "[2,,SAC]".
                if (stm != null && rfr == null)
                {
                    known += stm.UId.ToString();
                }
                else if (stm == null && rfr != null)
                {
                    known += rfr.UId.ToString();
                }
                else
                {
                    known = known ?? "";
                }

                known += "," + nAwlUid.Value.SAC + "]";
            }

            writer.WriteAttributeString("KnownAwlUIds", known);
        }

        private void WriteAdditionalXmlChildNodesV12Classic(DebugInformationNodeClassicV12_0 node, XmlTextWriter writer)
        {
            // DIOne and DITwo are always written for V12 classic nodes, and each one writes its
            // own content.
            writer.WriteStartElement("DIOne");
            node.DebugInformationOne.GetXML(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("DITwo");
            node.DebugInformationTwo.GetXML(writer);
            writer.WriteEndElement();
        }

        private void WriteAdditionalORefXmlChildNodesV12Classic(DebugInformationNodeClassicV12_0 node, XmlTextWriter writer)
        {
            // The DI element is written only when the resolved reference carries a classic DI
            // element.
            if (node.TreeReference != null &&
                node.TreeReference.DebugInformationFLDRef != null &&
                node.TreeReference.DebugInformationFLDRef.FldDIElementClassic != null)
            {
                writer.WriteStartElement("DI");
                // V12 objects write through GetXML; any other object is cast to
                // IDebugInformationObjectSerializable and must implement it.
                var di = node.TreeReference.DebugInformationFLDRef.FldDIElementClassic as DebugInformationBaseV12_0;
                if (di != null)
                {
                    di.GetXML(writer);
                }
                else
                {
                    ((IDebugInformationObjectSerializable)node.TreeReference.DebugInformationFLDRef.FldDIElementClassic).GetXml(writer);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Public entry point; the root call starts the recursive node output, and the siblings of
        /// the root are written as well.
        /// </summary>
        public void WriteXml(
            DebugInformationTreeBase debugInformationTree,
            XmlTextWriter writer,
            bool absoluteReferences = false)
        {
            if (debugInformationTree == null)
                throw new System.ArgumentNullException("debugInformationTree");

            if (writer == null)
                throw new System.ArgumentNullException("writer");

            var fldNet = debugInformationTree.DebugInformationNet == null ?
                            null :
                            debugInformationTree.DebugInformationNet.Net;

            writer.WriteStartElement("Tree");
            // Name and lang stay empty when the tree has no net; lang is also empty when only the
            // net's name is missing.
            string name = string.Empty;
            if ((fldNet != null) && !string.IsNullOrEmpty(fldNet.Name))
            {
                name = fldNet.Name.ToString();
            }

            writer.WriteAttributeString("Name", name);
            string lang = string.Empty;
            if (fldNet != null)
            {
                lang = fldNet.Language.ToString();
            }

            writer.WriteAttributeString("lang", lang);
            // Routed is always "true".
            writer.WriteAttributeString("Routed", "true");

            if (fldNet != null)
            {
                // Labels come before the nodes and are written only when a net is present.
                WriteXmlLabels(fldNet, writer, absoluteReferences);
            }

            if (debugInformationTree.Root != null)
            {
                WriteXml(debugInformationTree.Root, writer, absoluteReferences);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Indents by 2 spaces; StartDocument is never called, so the string has no XML
        /// declaration.
        /// </summary>
        public string WriteDebugXmlToString(DebugInformationTreeBase debugInformationTree, bool absoluteReferences = false)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = new XmlTextWriter(stringWriter))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.Indentation = 2;
                    WriteXml(debugInformationTree, xmlWriter, absoluteReferences);
                    // Flush pushes the buffered output into the StringWriter before its text is
                    // read.
                    xmlWriter.Flush();

                    return stringWriter.ToString();
                }
            }
        }
    }
}
