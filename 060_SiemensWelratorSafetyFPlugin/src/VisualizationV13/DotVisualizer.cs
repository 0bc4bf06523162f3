/*
 * Renders a functional-element tree as a Graphviz dot digraph, acting as the visitor that the
 * tree's elements call back through their Visualize methods. Visualize(IFProgramFETree) writes the
 * graph header and a legend chain, then descends runtime groups, F-objects and code blocks, each
 * opened as a quoted cluster subgraph. Inside a code block, member nodes are buffered in three
 * StringBuilders and every edge in a fourth, and the block writes them out only after its children
 * are done, with the edges placed after its cluster closes. A stack of elements supplies the
 * source node for signature and impact edges, so those callbacks must run while an element is
 * pushed.
 */
namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
    using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

    /// <summary>
    /// An instance writes one tree only, because Visualize(IFProgramFETree) closes the writer and
    /// with it the stream given to the constructor.
    /// </summary>
    [UsedImplicitly]
    class DotVisualizer : IVisualizer
    {
        /// <summary>
        /// Legend rows that each node is ranked beside; m_FEGroups maps every value to the text
        /// that is shown.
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
        /// The legend texts double as dot node ids, so a node emitted with rank=same next to one of
        /// these strings lines up with that legend entry.
        /// </summary>
        private readonly IDictionary<FEGroupType, string> m_FEGroups = new Dictionary<FEGroupType, string>
            {
                {FEGroupType.Global, @"Runtimegroup"},
                {FEGroupType.Block, @"Block"},
                {FEGroupType.ReferenceObject, @"Reference Objects"},
                {FEGroupType.LocalData, @"Local Data"},
                {FEGroupType.Program, @"Program Structure"},
                {FEGroupType.Impact, @"Impacts"}
            };

        private readonly StreamWriter m_Writer;
        /// <summary>
        /// Innermost element whose signature and impact edges are being written; WriteRelation and
        /// WriteImpactRelation peek it, and Peek throws InvalidOperationException when it is empty.
        /// </summary>
        private readonly Stack<IFunctionalElement> m_FEStack;
        /// <summary>
        /// These four builders belong to the code block being written; they are replaced on each
        /// Visualize(CodeBlockFunctionalElement) call, other callbacks append to whichever set is
        /// current, and they are null until the first code block starts.
        /// </summary>
        private StringBuilder m_SbInterface;
        private StringBuilder m_SbLocalData;
        private StringBuilder m_SbImpact;
        private StringBuilder m_SbRelations;

        public DotVisualizer(Stream stream)
        {
            // Encoding.ASCII turns any non-ASCII character in element names into '?' in the
            // output.
            m_Writer = new StreamWriter(stream, Encoding.ASCII);
            m_FEStack = new Stack<IFunctionalElement>();
        }

        public void Visualize(IFProgramFETree tree)
        {
            m_Writer.WriteLine(@"digraph structs {");
            m_Writer.WriteLine(@"rankdir=""LR"";compound=""true"";node [shape=record];");

            // Legend: plaintext nodes chained on one line as "Runtimegroup" -> "Block" ->
            // "Reference Objects" -> "Local Data" -> "Program Structure" -> "Impacts"; with
            // rankdir LR each entry takes its own rank, giving the columns that nodes are aligned
            // to.
            m_Writer.Write(@"{ node [shape=plaintext, fontsize=16];");
            m_Writer.Write(
                           @"""{0}"" -> ",
                           this.m_FEGroups[FEGroupType.Global]);
            m_Writer.Write(
                           @"""{0}"" -> ",
                           this.m_FEGroups[FEGroupType.Block]);
            m_Writer.Write(
                           @"""{0}"" -> ",
                           this.m_FEGroups[FEGroupType.ReferenceObject]);
            m_Writer.Write(
                           @"""{0}"" -> ",
                           this.m_FEGroups[FEGroupType.LocalData]);
            m_Writer.Write(
                           @"""{0}"" -> ",
                           this.m_FEGroups[FEGroupType.Program]);
            m_Writer.Write(
                           @"""{0}""",
                           this.m_FEGroups[FEGroupType.Impact]);
            m_Writer.WriteLine(@";};");

            // The root is cast to IContainerFunctionalElement and each child to
            // IRuntimegroupFETree; a child of another type throws InvalidCastException.
            foreach (IFunctionalElement fe in ((IContainerFunctionalElement)tree).Children)
                ((IRuntimegroupFETree)fe).Visualize(this, 0);

            m_Writer.WriteLine(@"}");
            m_Writer.Flush();
            // Closing the writer also closes the underlying stream, so this instance cannot be
            // used for a second tree.
            m_Writer.Close();
        }

        public void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
            if (runtimegroupFeTree == null)
                throw new ArgumentNullException(@"runtimegroupFeTree");

            // First of all, print "Global References":
            runtimegroupFeTree.GlobalReferences.Visualize(this);

            // The cluster id is quoted, so names with spaces or punctuation stay valid dot.
            m_Writer.WriteLine(@"subgraph ""cluster_{0}"" {{", runtimegroupFeTree.Runtimegroup.Name);
            m_Writer.WriteLine(@"node [shape=record];");

            // Each F-object opens a nested cluster of its own inside this runtime group's cluster.
            foreach (IFobFunctionalElement sfe in runtimegroupFeTree)
            {
                sfe.Visualize(this);
            }

            m_Writer.WriteLine(@"}");
        }

        public void Visualize(IFobFunctionalElement visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            m_Writer.WriteLine(@"subgraph ""cluster_{0}"" {{", visObject.Name);
            m_Writer.WriteLine(@"node [shape=record];");

            // Only code blocks are drawn; any other block type in the F-object is passed over
            // without a callback.
            foreach (IBlockFunctionalElement block in visObject)
            {
                if (block is CodeBlockFunctionalElement)
                {
                    block.Visualize(this);
                }
            }

            m_Writer.WriteLine(@"}");
        }

        /// <summary>
        /// Opens the code block's cluster and writes its own node straight to the writer, while
        /// everything below it is buffered until the end.
        /// </summary>
        public void Visualize(CodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            // Pushed first so the edges written for the block's own signatures and impacts start
            // at this block's node.
            m_FEStack.Push(visObject);

            m_Writer.WriteLine(@"subgraph ""cluster_{0}"" {{", visObject.Name);
            m_Writer.WriteLine(@"node [shape=record];");
            
            // Fresh builders must exist before WriteFEStruct, because the block's signature and
            // impact callbacks already append edges to m_SbRelations.
            m_SbInterface = new StringBuilder();
            m_SbLocalData = new StringBuilder();
            m_SbImpact = new StringBuilder();
            m_SbRelations = new StringBuilder();

            // The two-argument overload writes the block node directly into the open cluster and
            // always follows its signatures and impacts.
            this.WriteFEStruct(FEGroupType.Block, visObject);

            // Interface references come first, so their nodes and orange DRef edges precede the
            // children; children are visualized one level deeper and each gets a black edge from
            // its parent.
            visObject.VisualizeInterfaceRefs(this, level);
			visObject.VisualizeChildren(this, level);

            // Popped once all callbacks have returned; the remaining steps only copy the buffers.
            m_FEStack.Pop();
			
			// Now write all elements in order:
            m_Writer.Write(m_SbInterface.ToString());
            m_Writer.Write(m_SbLocalData.ToString());
            m_Writer.Write(m_SbImpact.ToString());
            // The cluster closes before the relations are written, so the edges sit outside it and
            // a node first named by an edge is not drawn inside this block's cluster.
            m_Writer.WriteLine(@"}");
            m_Writer.Write(m_SbRelations.ToString());
        }

        public void Visualize(DataBlockFunctionalElement visObject, int level)
        {
            // DataBlockFunctionalElement will not be visualized
        }

        public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
        {
            // The element is on the stack only while its own relations are written.
            m_FEStack.Push(visObject);
            // Library blocks land in the Local Data buffer under the Block legend row, with
            // relations on, so their signature and impact edges start at their own node.
            this.WriteFEStruct(FEGroupType.Block, m_SbLocalData, visObject, true);
            m_FEStack.Pop();
        }

        public void Visualize(ImpactFunctionalElement visObject)
        {
            m_FEStack.Push(visObject);
            // Impact elements go to the impact buffer and have their relations followed; the
            // DB-state variant below does the same.
            this.WriteFEStruct(FEGroupType.Impact, m_SbImpact, visObject, true);
            m_FEStack.Pop();
        }

        public void Visualize(DBStateImpactFunctionalElement visObject)
        {
            m_FEStack.Push(visObject);
            this.WriteFEStruct(FEGroupType.Impact, m_SbImpact, visObject, true);
            m_FEStack.Pop();
        }

        public void Visualize(ReferenceObjectFunctionalElement visObject)
        {
            m_FEStack.Push(visObject);
            // Reference objects are written to the interface buffer without relations, so their
            // signatures and impacts are not followed.
            this.WriteFEStruct(FEGroupType.ReferenceObject, m_SbInterface, visObject, false);
            m_FEStack.Pop();
        }

        public void Visualize(DBReferenceObjectFunctionalElement visObject)
        {
            m_FEStack.Push(visObject);
            this.WriteFEStruct(FEGroupType.ReferenceObject, m_SbInterface, visObject, false);
            m_FEStack.Pop();
        }

        public void Visualize(DedicatedReferences visObject)
        {
            // No visualization needed.
        }

        public void Visualize(IGlobalReferenceHandler visObject, int level)
        {
            // No visualization needed.
        }

        public void Visualize(BaseFunctionalElement visObject, int level)
        {
            m_FEStack.Push(visObject);
            // A BaseFunctionalElement reaching this overload is drawn like a reference object:
            // Reference Objects row, interface buffer, no relations.
            this.WriteFEStruct(FEGroupType.ReferenceObject, m_SbInterface, visObject, false);
            m_FEStack.Pop();
        }

        public void Visualize(GroupFunctionalElement visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            m_FEStack.Push(visObject);
            // Group elements take the Program Structure row but share the interface buffer with
            // reference objects.
            this.WriteFEStruct(FEGroupType.Program, m_SbInterface, visObject, false);
            m_FEStack.Pop();
        }

        public void Visualize(FSignatureContainer visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            foreach (IFSignature signature in visObject)
                signature.Visualize(this, level);
        }

        public void Visualize(SignatureList visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            foreach (IFSignaturePart part in visObject)
                ((IFSignatureProvider) part).Visualize(this, level);
        }

        public void Visualize(ImpactList visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            foreach (IFSignatureProvider item in visObject)
            {
                var signatureVisualizable = item as IFSignatureVisualizable;

                // For each impact, an edge runs from the impact's node to the current element's
                // node, both at the im port and coloured by its reference type, before the impact
                // is visualized itself.
                this.WriteImpactRelation(m_FEStack.Peek(), signatureVisualizable.Name, signatureVisualizable.RefType);
                item.Visualize(this, level);
            }
        }

        public void Visualize(IFSignature visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            var fSignatureVisualizable = visObject as IFSignatureVisualizable;

            // Draws an edge from the current element's sig port to the signature's node, then
            // follows the signature's part dependencies through the IFSignaturePart overload.
            this.WriteRelation(m_FEStack.Peek(), fSignatureVisualizable.Name, fSignatureVisualizable.RefType);
            this.Visualize((IFSignaturePart) visObject, level);
        }

        public void Visualize(FSignatureProxy visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            IFSignatureVisualizable visualizable = visObject;

            // A proxy gets only this edge; its parts are not followed.
            this.WriteRelation(m_FEStack.Peek(), visualizable.Name, visualizable.RefType);
        }

        public void Visualize(IFSignaturePart visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            foreach (IFSignaturePartVisualizable dependency in visObject.Parts)
            {
                // The part itself is cast to IFSignaturePartVisualizable, and each dependency
                // yields one green sig-to-sig edge between the two element names.
                this.WritePartRelation((IFSignaturePartVisualizable) visObject, dependency);
            }
        }

        public void Visualize(FSignaturePartReferenceResolution visObject, int level)
        {
        }

        public void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            foreach (IFunctionalElement element in visObject)
            {
                element.Visualize(this, level);
                // Example: an element named A yields the A node plus "node_DRef_A":sig ->
                // "node_A":im in orange, the Include colour.
                this.WriteGlobalReferenceRelation(@"DRef_" + element.Name, element.Name);
            }
        }

		public void VisualizeChildren(System.Collections.Generic.IEnumerable<IFunctionalElement> visObject, int level)
        {
            if (visObject == null)
                throw new ArgumentNullException(@"visObject");

            foreach (IFunctionalElement fe in visObject)
            {
                fe.Visualize(this, level + 1);
                // The parent edge comes from each child's ParentElement, not from the stack, so it
                // does not depend on what is pushed.
                WriteParentRelation(fe);
            }
        }

        private void WriteFEStruct(FEGroupType feGroupType, BaseFunctionalElement visObject)
        {
            IFSignatureProvider fSignatureProvider = visObject.GetFElementFSignature(FSignatureType.FORCEFIELD_INCLUDE);
            // Without a FORCEFIELD_INCLUDE signature the node shows 0.
            string signatureString = fSignatureProvider == null ? @"0" : fSignatureProvider.SignatureValue.ToString();

            // Example: FEType FB, name X, position 3 and signature 1234 give
            // {rank=same;"Block";"node_X"[shape=record, label="<sig> Sig|{<p>FB|{X |
            // Pos:3}|{<c>1234}} |<im> Imp"];}; with ports sig, p, c and im used by the edges.
            m_Writer.Write(@"{{rank=same;""{0}"";", this.m_FEGroups[feGroupType]);
            m_Writer.Write(@"""node_{0}""", visObject.Name);
            m_Writer.Write(@"[shape=record, label=""<sig> Sig|");
            m_Writer.Write(@"{{<p>{0}|{{{1} | Pos:{2}}}|", visObject.FEType, visObject.Name, visObject.PositionID);
            m_Writer.Write(@"{{<c>{0}}}}} |", signatureString);
            m_Writer.WriteLine(@"<im> Imp""];};");

            // Signatures before impacts, so their edges come first in m_SbRelations.
            visObject.Signatures.Visualize(this);
            visObject.Impacts.Visualize(this);
        }

        /// <summary>
        /// Builds the same record as the overload above, but into sb; bWriteRelations decides
        /// whether signatures and impacts are followed.
        /// </summary>
        private void WriteFEStruct(FEGroupType feGroupType, StringBuilder sb, BaseFunctionalElement visObject, bool bWriteRelations)
        {
            IFSignatureProvider fSignatureProvider = visObject.GetFElementFSignature(FSignatureType.FORCEFIELD_INCLUDE);
            string signatureString = fSignatureProvider == null ? @"0" : fSignatureProvider.SignatureValue.ToString();

            sb.AppendFormat(@"{{rank=same;""{0}"";", this.m_FEGroups[feGroupType]);
            sb.AppendFormat(@"""node_{0}""", visObject.Name);
            sb.Append(@"[shape=record, label=""<sig> Sig|");
            sb.AppendFormat(@"{{<p>{0}|{{{1} | Pos:{2}}}|", visObject.FEType, visObject.Name, visObject.PositionID);
            sb.AppendFormat(@"{{<c>{0}}}}} |", signatureString);
            sb.AppendLine(@"<im> Imp""];};");

            if (bWriteRelations)
            {
                visObject.Signatures.Visualize(this);
                visObject.Impacts.Visualize(this);
            }
        }

        private void WriteParentRelation(IFunctionalElement visObject)
        {
            // The cast throws InvalidCastException if ParentElement is not an IFunctionalElement.
            var parentElement = (IFunctionalElement) visObject.ParentElement;

            string parentName = @"node_" + parentElement.Name;
            string targetName = @"node_" + visObject.Name;

            // Edge from the parent's c port (signature cell) to the child's p port (type cell),
            // with an inverted arrowhead.
            this.m_SbRelations.AppendFormat(
                                            @"""{0}"":c -> ""{1}"":p [arrowhead=inv,color=black];",
                                            parentName,
                                            targetName);
            this.m_SbRelations.AppendLine();
        }

        private void WriteImpactRelation(IFunctionalElement parentElement, string targetElementName, FReferenceType refType)
        {
            string parentName = @"node_" + targetElementName;
            string targetName = @"node_" + parentElement.Name;

            // The edge runs from the node named by targetElementName to the node of parentElement,
            // both at the im port.
            this.m_SbRelations.AppendFormat(
                                            "\"{0}\":im -> \"{1}\":im [arrowhead=normal,color={2}] ;",
                                            parentName,
                                            targetName,
                                            DotVisualizer.GetEdgeColor(refType));
            this.m_SbRelations.AppendLine();
        }

        private void WriteRelation(IFunctionalElement sourceElement, string targetElementName, FReferenceType refType)
        {
            string parentName = @"node_" + sourceElement.Name;
            string targetName = @"node_" + targetElementName;

            this.m_SbRelations.AppendFormat(
                                            @"""{0}"":sig -> ""{1}"":im [arrowhead=normal,color={2}];",
                                            parentName,
                                            targetName,
                                            DotVisualizer.GetEdgeColor(refType));
            this.m_SbRelations.AppendLine();
        }

        private void WriteGlobalReferenceRelation(string refElementName, string targetElementName)
        {
            string parentName = @"node_" + refElementName;
            string targetName = @"node_" + targetElementName;

            // The target port "im" is the one declared in node labels.
            this.m_SbRelations.AppendFormat(
                                            @"""{0}"":sig -> ""{1}"":im [arrowhead=normal,color={2}];",
                                            parentName,
                                            targetName,
                                            DotVisualizer.GetEdgeColor(FReferenceType.Include));
            this.m_SbRelations.AppendLine();
        }

        private void WritePartRelation(IFSignaturePartVisualizable dependent, IFSignaturePartVisualizable dependency)
        {
            string parentName = @"node_" + dependent.ElementName;
            string targetName = @"node_" + dependency.ElementName;

            this.m_SbRelations.AppendFormat(
                                            @"""{0}"":sig -> ""{1}"":sig [arrowhead=normal,color={2}];",
                                            parentName,
                                            targetName,
                                            @"green");
            this.m_SbRelations.AppendLine();
        }

        private static string GetEdgeColor(FReferenceType refType)
        {
            // FBCall and Parent share red, and any unlisted type falls back to white; parent edges
            // in WriteParentRelation do not use this and stay black.
            switch (refType)
            {
                case FReferenceType.FBCall:
                    return "red";
                case FReferenceType.Include:
                    return "orange";
                case FReferenceType.FCCall:
                    return "yellow";
                case FReferenceType.Impact:
                    return "green";
                case FReferenceType.Parent:
                    return "red";
                case FReferenceType.Use:
                    return "blue";
                default:
                    return "white";
            }
        }
    }
}
