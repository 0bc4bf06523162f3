/*
 * Writes the functional element tree of an F-program as indented UTF-8 XML, with each element's
 * tag, attributes, signatures and nested children. Visualize(IFProgramFETree) opens the root
 * elements and hands this instance to the tree's parts, whose Visualize calls come back into the
 * overloads here. Each overload opens a tag, writes the shared attributes through
 * WriteFEXmlAttributes, recurses into children and closes the tag. All overloads write into one
 * shared XmlWriter, so every start element must be ended in the same overload. The writer is
 * flushed and closed at the end of the program-level call, so an instance serves one tree.
 */
namespace Siemens.Welrator.Safety.FPlugin.Visualization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
    using Siemens.Welrator.Safety.FPlugin.Visualization.Formatting;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

    /// <summary>
    /// An implementation of the visualization interface to visualize a FeTree into an XML notation.
    /// </summary>
    [UsedImplicitly]
    internal class XmlVisualizer : IVisualizer
    {
        /// <summary>
        /// Shared by every overload. After Visualize(IFProgramFETree) closes it, nothing more can
        /// be written through this instance.
        /// </summary>
        protected readonly XmlWriter m_Writer;

        /// <summary>
        /// Created on first use by the XmlVisualizationFormatter property and reused after that.
        /// </summary>
        private XmlPartVisualizationFormatter m_XmlVisualizationFormatter;

        /// <summary>
        /// creates <see cref="XmlVisualizer"/>.
        /// </summary>
        /// <param name="stream">stream to write the xml into.</param>
        public XmlVisualizer(Stream stream)
        {
            // Indent puts each nested element on its own line. CloseOutput keeps its default of
            // false, so closing the writer leaves the caller's stream open and the caller still
            // owns it.
            var settings = new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true };
            m_Writer = XmlWriter.Create(stream, settings);
        }

        /// <summary>
        /// Wraps the same writer, so anything the formatter writes lands inside whichever element
        /// is open at that moment.
        /// </summary>
        private XmlPartVisualizationFormatter XmlVisualizationFormatter
        {
            get
            {
                if (m_XmlVisualizationFormatter == null)
                {
                    if (m_Writer != null)
                    {
                        m_XmlVisualizationFormatter = new XmlPartVisualizationFormatter(m_Writer);
                    }
                    else
                    {
                        throw new InvalidOperationException("need an XmlWriter to create a XmlPartVisualizationFormatter");
                    }
                }

                return m_XmlVisualizationFormatter;
            }
        }

        /// <inheritdoc cref="IVisualizer"/>
        public virtual void Visualize(IFProgramFETree tree)
        {
            if (tree == null)
            {
                throw new ArgumentNullException(nameof(tree));
            }

            // FunctionalElementDescription is the document root and FProgram its only child. Both
            // are ended together below.
            m_Writer.WriteStartElement("FunctionalElementDescription");
            m_Writer.WriteStartElement("FProgram");
            // The overall signatures must be written before WriteFEXmlAttributes, because that
            // method goes on to open child elements and XmlWriter accepts no attributes after
            // that.
            m_Writer.WriteAttributeString("OverallFunctionalSignature", tree.CalculatedSignatures.OverallFunctionalSignature.ToString());
            m_Writer.WriteAttributeString("OverallSystemSignature", tree.CalculatedSignatures.OverallSystemSignature.ToString());
            // The cast throws InvalidCastException if the tree does not derive from
            // BaseFunctionalElement.
            WriteFEXmlAttributes((BaseFunctionalElement)tree);

            // This call order fixes the order of child elements in the output: IO wirings, then
            // system blocks, then the program's children.
            tree.IoWirings.Visualize(this);
            tree.SystemBlocks.Visualize(this);
            tree.VisualizeChildren(this);

            // The first end closes FProgram and the second closes the root. Close then ends the
            // document, so the program-level call must be the last one made on this instance.
            m_Writer.WriteEndElement();
            m_Writer.WriteEndElement();

            m_Writer.Flush();
            m_Writer.Close();
        }

        /// <inheritdoc cref="IVisualizer"/>
        public virtual void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
            if (runtimegroupFeTree == null)
            {
                throw new ArgumentNullException(nameof(runtimegroupFeTree));
            }

            // Child order is global references, system blocks, F-module initializations, the FOBs
            // enumerated from the group itself, and then the additional elements of the container.
            m_Writer.WriteStartElement("Runtimegroup");
            WriteFEXmlAttributes((BaseFunctionalElement)runtimegroupFeTree);

            runtimegroupFeTree.GlobalReferences.Visualize(this);
            runtimegroupFeTree.SystemBlocks.Visualize(this);
            runtimegroupFeTree.FModuleInitializations.Visualize(this);
            foreach (var fob in runtimegroupFeTree)
            {
                fob.Visualize(this);
            }
            foreach (var fElement in ((IContainerFunctionalElement)runtimegroupFeTree).AdditionalElements.Elements)
            {
                fElement.Visualize(this);
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public virtual void Visualize(IFobFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("FOB");
            // EstimatedChildren goes in through extendedAttributes rather than as a separate
            // write. Any attribute written after WriteFEXmlAttributes would fail, because that
            // method has already opened child elements.
            Dictionary<string, string> extendedAttributes = new Dictionary<string, string>(1);
            extendedAttributes.Add("EstimatedChildren", ((IContainerVisualizable)visObject).EstimatedChildrenCount.ToString(CultureInfo.InvariantCulture));
            WriteFEXmlAttributes((BaseFunctionalElement)visObject, extendedAttributes);

            // Each code block of the FOB is nested inside the FOB element.
            foreach (var codeBlock in visObject)
            {
                codeBlock.Visualize(this);
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(CodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("CodeBlock");
            Dictionary<string, string> extendedAttributes = new Dictionary<string, string>(2);
            // Both estimates are written with the invariant culture, so digit formatting does not
            // depend on the machine's locale.
            extendedAttributes.Add("EstimatedChildren", ((IContainerVisualizable)visObject).EstimatedChildrenCount.ToString(CultureInfo.InvariantCulture));
            extendedAttributes.Add("EstimatedInterfaceRefs", ((IInterfaceRefsVisualizable)visObject).EstimatedInterfaceRefs.ToString(CultureInfo.InvariantCulture));
            WriteFEXmlAttributes(visObject, extendedAttributes);

            // Interface references come out before the children, and both receive the same level.
            visObject.VisualizeInterfaceRefs(this, level);
            visObject.VisualizeChildren(this, level);

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(CompileSignatureCodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            // A compile-signature code block gets only the common attributes and signature
            // elements, with no children.
            m_Writer.WriteStartElement("CSCodeBlock");
            WriteFEXmlAttributes(visObject);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(UserKnowHowProtectedBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("KHPCodeBlock");
            var extendedAttributes = new Dictionary<string, string>(2);
            // Debug string for the reference system signature impact is passed through unchanged
            // as an attribute value.
            extendedAttributes.Add("ReferenceSystemSignatureImpactDebugString", visObject.ReferenceSystemSignatureImpactDebugString);
            WriteFEXmlAttributes(visObject, extendedAttributes);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(DataBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("DataBlock");
            WriteFEXmlAttributes(visObject);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(ImpactFunctionalElement visObject)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("ImpactFunctionalElement");
            // All three values come from the element's IdentDataAccess. The bool is written as
            // True or False and the operand type as its enum member name.
            var extendedAttributes = new Dictionary<string, string>(1)
            {
                { "Variable", ((IIdentOwner)visObject).IdentDataAccess.VariableName },
                { "Failsafe", ((IIdentOwner)visObject).IdentDataAccess.IsFailSafe.ToString() },
                { "OperandType", ((IIdentOwner)visObject).IdentDataAccess.OperandType.ToString() }
            };
            WriteFEXmlAttributes(visObject, extendedAttributes);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(DBStateImpactFunctionalElement visObject)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("DBStateImpactFunctionalElement");
            // IsInitialState and IsExitState come from the IDBState view of the same object and
            // are written as True or False.
            var extendedAttributes = new Dictionary<string, string>(1)
            {
                { "Variable", ((IIdentOwner)visObject).IdentDataAccess.VariableName },
                { "IsInitialState", ((IDBState)visObject).IsInitialState.ToString() },
                { "IsExitState", ((IDBState)visObject).IsExitState.ToString() }
            };
            WriteFEXmlAttributes(visObject, extendedAttributes);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(ReferenceObjectFunctionalElement visObject)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("ReferenceObjectFunctionalElement");
            WriteFEXmlAttributes(visObject);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(DBReferenceObjectFunctionalElement visObject)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("DBReferenceObjectFunctionalElement");
            WriteFEXmlAttributes(visObject);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("LibraryCodeBlockFunctionalElement");
            // The library block's identifier becomes an extra attribute next to the common ones.
            var extendedAttributes = new Dictionary<string, string>(1) { { "Identifier", visObject.Identifier } };
            WriteFEXmlAttributes(visObject, extendedAttributes);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(Core.SignatureService.FunctionalSignature.Entities.IGlobalReferenceHandler visObject, int level)
        {
            // No visualization needed.
        }

        public void Visualize(BaseFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            // The tag comes from the runtime type name. Generic type names contain a backtick,
            // which is not valid in an XML name, so List`1 would become List_1.
            m_Writer.WriteStartElement(visObject.GetType().Name.Replace('`', '_'));

            WriteFEXmlAttributes(visObject);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(GroupFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement(visObject.GetType().Name.Replace('`', '_'));

            WriteFEXmlAttributes(visObject);
            // Unlike the base-element overload, a group also writes its children, at the same
            // level it received.
            visObject.VisualizeChildren(this, level);

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(FSignatureContainer visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("FSignatures");
            // Count() enumerates the container once before the loop enumerates it again. The
            // attribute has to come before any child Signature element.
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            foreach (var fsignature in visObject)
            {
                fsignature.Visualize(this, level);
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(SignatureList visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("SignatureList");
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            // Cast throws InvalidCastException as soon as an item does not implement
            // IFSignatureProvider.
            foreach (var item in visObject.Cast<IFSignatureProvider>())
            {
                item.Visualize(this, level);
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(ImpactList visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("ImpactList");
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            foreach (var item in visObject.Cast<IFSignatureProvider>())
            {
                item.Visualize(this, level);
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(IFSignature visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("Signature");
            // Identifier, type and value are written as attributes, then the signature's own part
            // tree is nested inside at the same level.
            m_Writer.WriteAttributeString("Identifier", ((IFSignatureVisualizable)visObject).Name);
            m_Writer.WriteAttributeString("SigType", visObject.SignatureType.ToString());
            m_Writer.WriteAttributeString("Value", visObject.SignatureValue.ToString());

            Visualize((IFSignaturePart)visObject, level);

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(FSignatureProxy visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            // A proxy writes the same Signature attributes as a real signature but no Part
            // subtree.
            m_Writer.WriteStartElement("Signature");
            m_Writer.WriteAttributeString("Identifier", ((IFSignatureVisualizable)visObject).Name);
            m_Writer.WriteAttributeString("SigType", ((IFSignatureVisualizable)visObject).SigType.ToString());
            m_Writer.WriteAttributeString("Value", visObject.SignatureValue.ToString());

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public virtual void Visualize(IFSignaturePart visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            // Throws InvalidCastException if the part does not implement
            // IFSignaturePartVisualizable.
            var part = (IFSignaturePartVisualizable)visObject;
            m_Writer.WriteStartElement("Part");
            m_Writer.WriteAttributeString("Name", part.ElementName);
            // Adds an optional DebugInfo attribute, so it must stay ahead of every child element
            // opened below.
            AddDebugDetailsForPart(m_Writer, visObject as BaseFSignaturePart);
            m_Writer.WriteAttributeString("BitWidth", part.BitWidth.ToString());
            if (part.HasPartSignature)
            {
                m_Writer.WriteAttributeString("PartSignature", part.HasPartSignature ? part.PartSignature.ToString() : "N.A.");
            }

            // Data is written either as a nested Parts element filled by the XML formatter, or as
            // a plain Data attribute when the part cannot format itself.
            if (part.HasData)
            {
                if (part as IVisualizationFormatterConsumer != null)
                {
                    // Part data supports dedicated visualization (used by CrossReferenceData)
                    m_Writer.WriteStartElement("Parts");
                    (part as IVisualizationFormatterConsumer).ConsumeAndVisualize(XmlVisualizationFormatter);
                    m_Writer.WriteEndElement();
                }
                else
                {
                    m_Writer.WriteAttributeString("Data", part.Data);
                }
            }

            // Stops the recursion at depth. Entered at level 0, sub-parts are written at levels 1,
            // 2 and 3, and a part at level 3 shows its own attributes and data but not its
            // sub-parts.
            if (visObject.Parts.Any() && level < 3)
            {
                m_Writer.WriteStartElement("Parts");
                // Parts is enumerated by Any, again by Count and once more by the loop.
                m_Writer.WriteAttributeString("Count", visObject.Parts.Count().ToString(CultureInfo.InvariantCulture));

                foreach (IFSignaturePart part1 in visObject.Parts)
                {
                    Visualize(part1, level + 1);
                }

                m_Writer.WriteEndElement();
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(FSignaturePartReferenceResolution visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("ResolvedSubParts");

            // Each resolved sub-part is written through WritePartRelation, which applies its own,
            // lower depth limit.
            foreach (IFSignaturePartVisualizable subPart in visObject.Parts.Cast<IFSignaturePartVisualizable>())
            {
                WritePartRelation(subPart, level);
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            // Count is written before the references, and each reference is nested at the level
            // passed in.
            m_Writer.WriteStartElement("InterfaceReferences");
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            foreach (var interfaceRef in visObject)
            {
                interfaceRef.Visualize(this, level);
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(DedicatedReferences visObject)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("DedicatedReferences");
            m_Writer.WriteAttributeString("Identifier", visObject.Identifier);
            m_Writer.WriteAttributeString("Count", visObject.ReferencedElements.Count().ToString(CultureInfo.InvariantCulture));

            m_Writer.WriteStartElement("ReferencedElements");
            // Pos is the zero-based position of each referenced element in enumeration order, so
            // the first one gets Pos 0.
            int i = 0;
            foreach (var reference in visObject.ReferencedElements)
            {
                // The tag comes from the reference's runtime type, with backticks replaced the
                // same way as in the base-element overload.
                m_Writer.WriteStartElement(reference.GetType().Name.Replace('`', '_'));
                m_Writer.WriteAttributeString("Pos", i.ToString(CultureInfo.InvariantCulture));
                m_Writer.WriteAttributeString("Name", reference.Name);
                m_Writer.WriteEndElement();

                i++;
            }

            m_Writer.WriteEndElement();

            // The FSignatures element is written after ReferencedElements has ended, still inside
            // DedicatedReferences.
            visObject.FSignatures.Visualize(this);
            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }

            m_Writer.WriteStartElement("Children");
            // The children are enumerated once for Count and once for the loop.
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            foreach (var functionalElement in visObject)
            {
                // Each child is visualized one level deeper than its parent collection.
                functionalElement.Visualize(this, level + 1);
            }

            m_Writer.WriteEndElement();
        }

        /// <inheritdoc />
        public void Visualize(IExtensionBasedFunctionalElement extensionBasedElement, int level)
        {
            if (extensionBasedElement == null)
            {
                throw new ArgumentNullException(nameof(extensionBasedElement));
            }

            // Attributes come from the underlying base element, while the tag is named after the
            // extension type itself.
            m_Writer.WriteStartElement(extensionBasedElement.GetType().Name.Replace('`', '_'));
            WriteFEXmlAttributes(extensionBasedElement.GetBaseFunctionalElement());

            // Children are written only when the element also implements IContainerVisualizable;
            // otherwise it stays a leaf.
            if (extensionBasedElement is IContainerVisualizable)
            {
                ((IContainerVisualizable)extensionBasedElement).VisualizeChildren(this, level);
            }

            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the attributes shared by all element kinds and then the shared child elements:
        /// compensation values, F-signatures, signatures and impacts. Because it opens child
        /// elements, it must be the last attribute-writing call for the current element. Callers
        /// pass extra attributes through extendedAttributes so that they still come out before
        /// those children.
        /// </summary>
        private void WriteFEXmlAttributes(BaseFunctionalElement visObject, Dictionary<string, string> extendedAttributes = null)
        {
            // PositionId uses the invariant culture, so the number does not change with locale
            // settings.
            m_Writer.WriteAttributeString("PositionId", visObject.PositionID.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("Name", visObject.Name);
            m_Writer.WriteAttributeString("FEType", visObject.FEType.ToString());

            // Negated is left out for container elements and written as True or False for all
            // others.
            if (!(visObject is IContainerFunctionalElement))
            {
                m_Writer.WriteAttributeString("Negated", visObject.IsNegated.ToString());
            }

            if (extendedAttributes != null)
            {
                foreach (var element in extendedAttributes)
                {
                    m_Writer.WriteAttributeString(element.Key, element.Value);
                }
            }

            VisualizeCompensationValues(visObject);

            visObject.FSignatures.Visualize(this);
            visObject.Signatures.Visualize(this);
            visObject.Impacts.Visualize(this);
        }

        /// <summary>
        /// Writes one CompensationValues element with an attribute for each signature type that has
        /// a compensation value. The attribute is named after the enum member and holds the value
        /// read as uint. If two types have values, the element gets two attributes; if none do, the
        /// element is left out entirely.
        /// </summary>
        private void VisualizeCompensationValues(BaseFunctionalElement visObject)
        {
            bool started = false;
            foreach (FSignatureType sigType in Enum.GetValues(typeof(FSignatureType)))
            {
                if (((IFEFSignatureCalculationDataProvider)visObject).HasCompensationValue(sigType))
                {
                    // The element is opened only when the first value is found, so types without
                    // values produce no empty element.
                    if (!started)
                    {
                        m_Writer.WriteStartElement("CompensationValues");
                        started = true;
                    }

                    m_Writer.WriteAttributeString($"{sigType}", ((IFEFSignatureCalculationDataProvider)visObject).GetCompensationValue(sigType).GetValue<uint>().ToString());
                }
            }

            if (started)
            {
                m_Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a resolved sub-part's attributes and then, below level 2, nests a full part
        /// visualization of the same object one level deeper. At level 0 that nested copy is
        /// written at level 1 and its sub-parts down to level 3. At level 2 or above only the
        /// attributes are written.
        /// </summary>
        private void WritePartRelation(IFSignaturePartVisualizable part, int level)
        {
            m_Writer.WriteStartElement("Part");
            m_Writer.WriteAttributeString("Name", part.ElementName);
            m_Writer.WriteAttributeString("BitWidth", part.BitWidth.ToString());
            if (part.HasPartSignature)
            {
                m_Writer.WriteAttributeString("PartSignature", part.HasPartSignature ? part.PartSignature.ToString() : "N.A.");
            }

            if (part.HasData)
            {
                // Data always goes out as an attribute here, even for parts that could format it
                // themselves through the formatter.
                m_Writer.WriteAttributeString("Data", part.Data);
            }

            if (level < 2)
            {
                Visualize((IFSignaturePart)part, level + 1);
            }

            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Builds a DebugInfo attribute from the children of the operation element the part
        /// concerns. Each child that provides debug data adds its text followed by a semicolon.
        /// Parts that are not BaseFSignaturePart, or whose element is not an operation, add
        /// nothing.
        /// </summary>
        private void AddDebugDetailsForPart(XmlWriter writer, BaseFSignaturePart baseFSignaturePart)
        {
            if (baseFSignaturePart == null)
            {
                return;
            }

            var operationFe = baseFSignaturePart.ConcerningElement as OperationFunctionalElement;
            if (operationFe != null)
            {
                var stringBuilder = new StringBuilder();
                foreach (var childFe in operationFe.Children)
                {
                    var debugInfoProvider = childFe as IDebugDataProvider;
                    if (debugInfoProvider != null)
                    {
                        // A null debug info adds only the semicolon. Children with infos A and
                        // null therefore give "A;;", and the attribute is left out only when no
                        // child provides debug data at all.
                        stringBuilder.Append(debugInfoProvider.GetDebugInfo()?.ToString() + ";");
                    }
                }

                string debugInfoString = stringBuilder.ToString();
                if (!string.IsNullOrEmpty(debugInfoString))
                {
                    writer.WriteAttributeString("DebugInfo", debugInfoString);
                }
            }
        }
    }
}
