/*
 * Writes a functional element tree to a stream as a Graphviz dot digraph made of record nodes.
 * Visualize(IFProgramFETree) writes a header and a plaintext chain of group labels, then hands
 * each runtimegroup back to the tree, which calls the matching Visualize overloads here in a
 * double-dispatch walk. Runtimegroups, fobs and code blocks each open a quoted cluster. Inside a
 * code block, child nodes are buffered in a StringBuilder and edges in a separate relations
 * buffer, which is written after the cluster closes. A stack of elements tracks the current source
 * node, so edges drawn while walking signatures and impacts start from whichever element is on
 * top.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.FPlugin.Visualization
{
    [UsedImplicitly]
    internal class DotVisualizer : IVisualizer
    {
        /// <summary>
        /// Column groups: each node is put at the same rank as its group's label, so with the
        /// left-to-right layout the groups form columns in this order.
        /// </summary>
        private enum FEGroupType
        {
            Global,
            Block,
            ReferenceObject,
            LocalData,
            Program,
            Impact
        }

        /// <summary>
        /// Display labels for the groups. They name the plaintext nodes in the header chain and are
        /// the rank anchors in every node line, so a group missing here would throw
        /// KeyNotFoundException while writing.
        /// </summary>
        private readonly IDictionary<FEGroupType, string> m_FEGroups =
            new Dictionary<FEGroupType, string>
            {
                {FEGroupType.Global, "Runtimegroup"},
                {FEGroupType.Block, "Block"},
                {FEGroupType.ReferenceObject, "Reference Objects"},
                {FEGroupType.LocalData, "Local Data"},
                {FEGroupType.Program, "Program Structure"},
                {FEGroupType.Impact, "Impacts"}
            };

        private readonly StreamWriter m_Writer;
        /// <summary>
        /// Elements currently being drawn; the top is the source of signature and impact edges, so
        /// each push must be paired with a pop around its nested walk.
        /// </summary>
        private readonly Stack<IFunctionalElement> m_FEStack;
        private StringBuilder m_SbInterface;
        private StringBuilder m_SbLocalData;
        /// <summary>
        /// Node lines for elements below a code block collect here through WriteElementStruct and
        /// are written inside the block's cluster.
        /// </summary>
        private StringBuilder m_SbImpact;
        /// <summary>
        /// Edges for the current code block, written after its cluster closes so they are not part
        /// of the cluster.
        /// </summary>
        private StringBuilder m_SbRelations;

        public DotVisualizer(Stream stream)
        {
            // With ASCII encoding, any non-ASCII character in an element name is written as '?'.
            m_Writer = new StreamWriter(stream, System.Text.Encoding.ASCII);
            m_FEStack = new Stack<IFunctionalElement>();
        }


        public void Visualize(IFProgramFETree tree)
        {
            m_Writer.WriteLine("digraph structs {");
            m_Writer.WriteLine("rankdir=\"LR\";compound=\"true\";node [shape=record];");
            m_Writer.Write("{ node [shape=plaintext, fontsize=16];");
            // These edges chain the labels "Runtimegroup" -> "Block" -> ... -> "Impacts", which
            // fixes their left-to-right order; nodes anchored with rank=same then line up beneath
            // their label.
            m_Writer.Write("\"{0}\" -> ", m_FEGroups[FEGroupType.Global]);
            m_Writer.Write("\"{0}\" -> ", m_FEGroups[FEGroupType.Block]);
            m_Writer.Write("\"{0}\" -> ", m_FEGroups[FEGroupType.ReferenceObject]);
            m_Writer.Write("\"{0}\" -> ", m_FEGroups[FEGroupType.LocalData]);
            m_Writer.Write("\"{0}\" -> ", m_FEGroups[FEGroupType.Program]);
            m_Writer.Write("\"{0}\"", m_FEGroups[FEGroupType.Impact]);
            m_Writer.WriteLine(";};");
            // Precondition: the tree must be a container whose children are all runtimegroup
            // trees, or the casts throw InvalidCastException.
            foreach (IRuntimegroupFETree rgTree in ((IContainerFunctionalElement)tree).Children)
            {
                rgTree.Visualize(this, 0);
            }
            m_Writer.WriteLine("}");
            m_Writer.Flush();
            // Closing the writer also closes the stream given to the constructor, so later writes
            // through this instance would throw ObjectDisposedException.
            m_Writer.Close();
        }

        /// <summary>
        /// Visualizes the specified runtimegroup functional element tree.
        /// </summary>
        /// <param name="runtimegroupFeTree">The runtimegroup functional element tree.</param>
        public void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
            if (runtimegroupFeTree == null)
            {
                throw new ArgumentNullException("runtimegroupFeTree");
            }
            // Global references are walked before the cluster opens, so anything they emit falls
            // outside the runtimegroup cluster.
            runtimegroupFeTree.GlobalReferences.Visualize(this, 0);
            // The cluster id is quoted, so names with spaces or punctuation stay valid dot.
            m_Writer.WriteLine("subgraph \"cluster_{0}\" {{", runtimegroupFeTree.Runtimegroup.Name);
            m_Writer.WriteLine("node [shape=record];");
            foreach (IFobFunctionalElement fob in runtimegroupFeTree)
            {
                fob.Visualize(this, 0);
            }
            m_Writer.WriteLine("}");
        }

        /// <summary>
        /// Visualizes the specified fob functional element.
        /// </summary>
        /// <param name="visObject">The visObject.</param>
        public void Visualize(IFobFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            m_Writer.WriteLine("subgraph \"cluster_{0}\" {{", visObject.Name);
            m_Writer.WriteLine("node [shape=record];");
            foreach (IBlockFunctionalElement block in visObject)
            {
                // Blocks that are not CodeBlockFunctionalElement, or derived from it, are skipped
                // at this level.
                if (block is CodeBlockFunctionalElement)
                {
                    block.Visualize(this, 0);
                }
            }
            m_Writer.WriteLine("}");

        }

        public void Visualize(CodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            // Pushed before WriteFEStruct so that edges from the block's signatures and impacts
            // start at this block's node.
            m_FEStack.Push(visObject);
            m_Writer.WriteLine("subgraph \"cluster_{0}\" {{", visObject.Name);
            m_Writer.WriteLine("node [shape=record];");

            // New buffers for each code block, so each block's child nodes and edges are written
            // once, with that block.
            m_SbInterface = new StringBuilder();
            m_SbLocalData = new StringBuilder();
            m_SbImpact = new StringBuilder();
            m_SbRelations = new StringBuilder();
            // The block's own node goes straight to the writer, ahead of the buffered child nodes.
            WriteFEStruct(FEGroupType.Block, visObject);
            visObject.VisualizeInterfaceRefs(this, level);
            visObject.VisualizeChildren(this, level);
            m_FEStack.Pop();
            m_Writer.Write(m_SbInterface.ToString());
            m_Writer.Write(m_SbLocalData.ToString());
            m_Writer.Write(m_SbImpact.ToString());
            m_Writer.WriteLine("}");
            // Edges are written after the closing brace, so they sit outside every cluster opened
            // for this block.
            m_Writer.Write(m_SbRelations.ToString());
        }

        public void Visualize(CompileSignatureCodeBlockFunctionalElement visObject, int level)
        {
            
        }

        public void Visualize(UserKnowHowProtectedBlockFunctionalElement visObject, int level)
        {
            
        }

        public void Visualize(DataBlockFunctionalElement visObject, int level)
        {
            
        }

        public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
        {
            // Library blocks get a node plus their signature and impact edges.
            WriteElementStruct(visObject, FEGroupType.Block, true);
        }

        public void Visualize(ImpactFunctionalElement visObject)
        {
            WriteElementStruct(visObject, FEGroupType.Impact, true);
        }

        public void Visualize(DBStateImpactFunctionalElement visObject)
        {
            WriteElementStruct(visObject, FEGroupType.Impact, true);
        }

        public void Visualize(ReferenceObjectFunctionalElement visObject)
        {
            // Reference objects get a node only, without walking their signatures or impacts.
            WriteElementStruct(visObject, FEGroupType.ReferenceObject, false);
        }

        public void Visualize(DBReferenceObjectFunctionalElement visObject)
        {
            WriteElementStruct(visObject, FEGroupType.ReferenceObject, false);
        }

        public void Visualize(DedicatedReferences visObject)
        {
            // No visualization needed.
        }

        public void Visualize(Core.SignatureService.FunctionalSignature.Entities.IGlobalReferenceHandler visObject, int level)
        {
            // No visualization needed.
        }

        public void Visualize(BaseFunctionalElement visObject, int level)
        {
            // Fallback for other element kinds: drawn in the reference object column without
            // edges.
            WriteElementStruct(visObject, FEGroupType.ReferenceObject, false);
        }

        public void Visualize(GroupFunctionalElement visObject, int level)
        {
            CheckInputElement(visObject);
            WriteElementStruct(visObject, FEGroupType.Program, false);
        }

        private static void CheckInputElement(GroupFunctionalElement visObject)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
        }
        

        public void Visualize(FSignatureContainer visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            foreach (IFSignature fSignature in visObject)
            {
                fSignature.Visualize(this, level);
            }
        }

        public void Visualize(SignatureList visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            foreach (IFSignaturePart fSignature in visObject)
            {
                fSignature.Visualize(this, level);
            }
        }

        public void Visualize(ImpactList visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            foreach (IFSignatureProvider fSignature in visObject)
            {
                var fSv = fSignature as IFSignatureVisualizable;
                // Impact edges run from the impact's element to the current element, both on their
                // Imp port; for impact X under block B this gives "node_X":im -> "node_B":im.
                // Every entry must implement IFSignatureVisualizable, since the cast result is
                // used unchecked.
                WriteImpactRelation(m_FEStack.Peek(), fSv.Name, fSv.RefType);
                fSignature.Visualize(this, level);
            }
        }

        public void Visualize(IFSignature visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            var fSv = visObject as IFSignatureVisualizable;
            // Draws an edge from the current element's Sig port to the signature's element's Imp
            // port, coloured by reference type.
            WriteRelation(m_FEStack.Peek(), fSv.Name, fSv.RefType);
            // Then handled as a signature part, so its dependencies also get green part edges.
            this.Visualize((IFSignaturePart)visObject, level);
        }

        public void Visualize(FSignatureProxy visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            var fSv = visObject as IFSignatureVisualizable;
            // A proxy gets only the reference edge; its parts are not walked.
            WriteRelation(m_FEStack.Peek(), fSv.Name, fSv.RefType);
        }

        public void Visualize(IFSignaturePart visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            foreach (IFSignaturePartVisualizable dependency in visObject.Parts)
            {
                // Each dependency gives a Sig-to-Sig edge. The part itself must implement
                // IFSignaturePartVisualizable, or the cast throws.
                WritePartRelation((IFSignaturePartVisualizable)visObject, dependency);
            }
        }

        public void Visualize(FSignaturePartReferenceResolution visObject, int level)
        {
            // nothing to do here
        }

        public void VisualizeInterfaceRefs(OrderedKeyDictionary <string, IFunctionalElement> visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            foreach (IFunctionalElement localData in visObject)
            {
                localData.Visualize(this, level);
                // Each interface reference also gets an orange edge from a DRef_ named node, e.g.
                // for x: "node_DRef_x":sig -> "node_x":im.
                WriteGlobalReferenceRelation("DRef_" + localData.Name, localData.Name);
            }
        }

        public void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }
            foreach (IFunctionalElement localData in visObject)
            {
                // Children go one level deeper, though level does not change anything this
                // visualizer writes.
                localData.Visualize(this, level + 1);
                // The parent edge is added after the child is drawn; ParentElement must not be
                // null.
                WriteParentRelation(localData);
            }
        }

        public void Visualize(IExtensionBasedFunctionalElement extensionBasedElement, int level)
        {
            // nothing to do here
        }

        private void WriteElementStruct(BaseFunctionalElement visObject, FEGroupType groupType, bool inclRelations)
        {
            // Pushed so that edges from this element's signatures and impacts start at it, then
            // popped to restore the enclosing element.
            m_FEStack.Push(visObject);
            // Every element kind is buffered in m_SbImpact whatever its group, so this needs a
            // code block's buffers to exist first.
            WriteFEStruct(groupType, m_SbImpact, visObject, inclRelations);
            m_FEStack.Pop();
        }

        private void WriteFEStruct(FEGroupType feGroupType, BaseFunctionalElement visObject)
        {
            IFSignatureProvider signature = visObject.GetFElementFSignature(FSignatureType.ElementSignature);
            // An element with no element signature shows 0.
            string sigValue = signature != null ? signature.SignatureValue.ToString() : "0";
            // Example: a Block named N with FEType T, position 3 and signature 42 gives
            // {rank=same;"Block";"node_N"[shape=record, label="<sig> Sig|{<p>T|{N |
            // Pos:3}|{<c>42}} |<im> Imp"];}; with ports sig, p, c and im.
            m_Writer.Write("{{rank=same;\"{0}\";", m_FEGroups[feGroupType]);
            m_Writer.Write("\"node_{0}\"", visObject.Name);
            m_Writer.Write(
                           "[shape=record, label=\"<sig> Sig|");
            m_Writer.Write("{{<p>{0}|{{{1} | Pos:{2}}}|",
                           visObject.FEType.ToString(), visObject.Name, visObject.PositionID);
            m_Writer.Write("{{<c>{0}}}}} |", sigValue);
            m_Writer.WriteLine("<im> Imp\"];};");

            // This direct-write variant always walks signatures and impacts, unlike the buffered
            // one.
            visObject.Signatures.Visualize(this, 0);
            visObject.Impacts.Visualize(this, 0);

        }

        /// <summary>
        /// Same node line as above, but appended to the given buffer, and signatures and impacts
        /// are walked only when bWriteRelations is set.
        /// </summary>
        private void WriteFEStruct(FEGroupType feGroupType, StringBuilder sb, BaseFunctionalElement visObject, bool bWriteRelations)
        {
            IFSignatureProvider signature = visObject.GetFElementFSignature(FSignatureType.ElementSignature);
            string sigValue = signature != null ? signature.SignatureValue.ToString() : "0";
            sb.AppendFormat("{{rank=same;\"{0}\";", m_FEGroups[feGroupType]);
            sb.AppendFormat("\"node_{0}\"", visObject.Name);
            sb.Append("[shape=record, label=\"<sig> Sig|");
            sb.AppendFormat("{{<p>{0}|{{{1} | Pos:{2}}}|",
                           visObject.FEType.ToString(), visObject.Name, visObject.PositionID);
            sb.AppendFormat("{{<c>{0}}}}} |", sigValue);
            sb.AppendLine("<im> Imp\"];};");
            if (bWriteRelations)
            {
                visObject.Signatures.Visualize(this, 0);
                visObject.Impacts.Visualize(this, 0);
            }
        }

        private void WriteParentRelation(IFunctionalElement visObject)
        {
            string sourceElement = "node_" + visObject.ParentElement.Name;
            string targetElement = "node_" + visObject.Name;
            // Parent edges leave the parent's signature value port and enter the child's type
            // port, e.g. "node_P":c -> "node_C":p, with an inverted black arrowhead.
            m_SbRelations.AppendFormat("\"{0}\":c -> \"{1}\":p [arrowhead=inv,color=black];",
                                       sourceElement, targetElement);
            m_SbRelations.AppendLine();
        }

        private void WriteImpactRelation(IFunctionalElement parentElement, string targetElementName, FReferenceType refType)
        {
            string targetElement = "node_" + targetElementName;
            string fromElement = "node_" + parentElement.Name;
            // The edge points from the impact's node to the current element, the reverse of the
            // parameter order.
            m_SbRelations.AppendFormat("\"{0}\":im -> \"{1}\":im [arrowhead=normal,color={2}] ;",
                                       targetElement, fromElement, GetEdgeColor(refType));
            m_SbRelations.AppendLine();
        }

        private void WriteRelation(IFunctionalElement sourceElement, string targetElementName, FReferenceType refType)
        {
            string fromElement = "node_" + sourceElement.Name;
            string targetElement = "node_" + targetElementName;
            m_SbRelations.AppendFormat("\"{0}\":sig -> \"{1}\":im [arrowhead=normal,color={2}];",
                                       fromElement, targetElement, GetEdgeColor(refType));
            m_SbRelations.AppendLine();
        }

        private void WriteGlobalReferenceRelation(string refElementName, string targetElementName)
        {
            
            // The DRef_ prefix is added by the caller; here both names only get the node_ prefix.
            string fromElement = "node_" + refElementName; 
            string targetElement = "node_" + targetElementName;
            m_SbRelations.AppendFormat("\"{0}\":sig -> \"{1}\":im [arrowhead=normal,color={2}];",
                                      fromElement, targetElement, GetEdgeColor(FReferenceType.Ref2GlobalRef));
            m_SbRelations.AppendLine();
        }
        

        private void WritePartRelation(IFSignaturePartVisualizable dependent, IFSignaturePartVisualizable dependency)
        {
            string fromElement = "node_" + dependent.ElementName;
            string targetElement = "node_" + dependency.ElementName;
            // Part dependencies are always drawn green, which is also the colour of Ref2Signature
            // edges.
            m_SbRelations.AppendFormat("\"{0}\":sig -> \"{1}\":sig [arrowhead=normal,color={2}];",
                                       fromElement, targetElement, "green");
            m_SbRelations.AppendLine();
        }

        /// <summary>
        /// Maps a reference type to a dot colour name used for edge colouring.
        /// </summary>
        private string GetEdgeColor(FReferenceType refType)
        {
            // NoRef and Ref2SLocalSignature share red; unknown reference types show as white, which is hard to
            // see on a white background.
            switch (refType)
            {
                case FReferenceType.NoRef:
                    return "red";
                case FReferenceType.Ref2GlobalRef:
                    return "orange";
                case FReferenceType.Ref2LocalRef:
                    return "yellow";
                case FReferenceType.Ref2Signature:
                    return "green";
                case FReferenceType.Ref2SLocalSignature:
                    return "red";
                case FReferenceType.Ref2GlobalSig:
                    return "blue";
                default:
                    return "white";
            }
        }
    }
}
