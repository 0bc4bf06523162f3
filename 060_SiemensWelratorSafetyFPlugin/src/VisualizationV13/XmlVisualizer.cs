/*
 * Writes a tree of functional elements, with their signatures, signature parts and impacts, as
 * indented UTF-8 XML onto a caller-supplied stream. It works as the visitor side of a double
 * dispatch: each element calls back into the matching Visualize overload with itself, and that
 * overload opens an XML element, writes the common attributes, recurses into nested objects and
 * closes the element. Every overload writes through the one shared XmlWriter, so every start
 * element must be matched by its end element. The root Visualize(IFProgramFETree) flushes and
 * closes that writer, which means one instance can serialize one program tree. The level argument
 * counts tree depth, and that depth also limits how many levels of signature parts are expanded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.FPlugin.VisualizationV13.Formatting;
using Siemens.Welrator.Safety.FPlugin.VisualizationV13.Outputs;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13
{
    #region XmlVisualizer

    /// <summary>
    /// Element classes pick the overload by calling Visualize(this) on their own static type, so
    /// each overload handles exactly one element kind.
    /// </summary>
    [UsedImplicitly]
    internal class XmlVisualizer : IVisualizer
    {
        /// <summary>
        /// Protected so that subclasses overriding the virtual methods can write through the same
        /// writer; any override must keep start and end elements balanced.
        /// </summary>
        protected readonly XmlWriter m_Writer;
        protected readonly Stream m_Stream;
        #region Construction
        public XmlVisualizer(Stream stream)
        {
            m_Stream = stream;
            // XmlWriterSettings.CloseOutput keeps its default of false, so closing the writer
            // later leaves the caller's stream open for the caller to dispose.
            var settings = new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true };
            m_Writer = XmlWriter.Create(m_Stream, settings);
        }


        #endregion

        /// <summary>
        /// Root entry point: FProgram is nested in FunctionalElementDescription, and its IoWirings,
        /// SystemBlocks and Children elements are written in that order.
        /// </summary>
        public virtual void Visualize(IFProgramFETree tree)
        {
            if (tree == null) throw new ArgumentNullException("tree");

            m_Writer.WriteStartElement("FunctionalElementDescription");

            m_Writer.WriteStartElement("FProgram");
            // The cast throws InvalidCastException if the tree object does not derive from
            // BaseFunctionalElement. Attributes must be written right after the start element and
            // before any child content.
            WriteFEXmlAttributes((BaseFunctionalElement)tree);

            tree.IoWirings.Visualize(this);
            tree.SystemBlocks.Visualize(this);
            tree.VisualizeChildren(this);

            m_Writer.WriteEndElement();

            m_Writer.WriteEndElement();

            // After Close, any further write, such as a second call on this instance, makes
            // XmlWriter throw InvalidOperationException.
            m_Writer.Flush();
            m_Writer.Close();
        }

        /// <summary>
        /// The level argument is not passed on, because nested objects are visualized through
        /// overloads that take no level.
        /// </summary>
        public virtual void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
            if (runtimegroupFeTree == null) throw new ArgumentNullException("runtimegroupFeTree");

            m_Writer.WriteStartElement("Runtimegroup");
            WriteFEXmlAttributes((BaseFunctionalElement)runtimegroupFeTree);

            runtimegroupFeTree.GlobalReferences.Visualize(this);
            runtimegroupFeTree.SystemBlocks.Visualize(this);
            foreach (var visObject in runtimegroupFeTree)
            {
                visObject.Visualize(this);
            }

            m_Writer.WriteEndElement();
        }

        public virtual void Visualize(IFobFunctionalElement visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("FOB");
            // InvariantCulture keeps the number free of culture-specific digits or separators, so
            // the XML reads the same on every machine.
            var additionalAttributes = new Dictionary<string, string>(1) { { "EstimatedChildren", ((IContainerVisualizable)visObject).EstimatedChildrenCount.ToString(CultureInfo.InvariantCulture) } };
            WriteFEXmlAttributes((BaseFunctionalElement)visObject, additionalAttributes);

            foreach (var visObject2 in visObject)
            {
                visObject2.Visualize(this);
            }

            m_Writer.WriteEndElement();
        }
        

        /// <summary>
        /// Interface references are written before children, so InterfaceReferences comes before
        /// Children inside CodeBlock.
        /// </summary>
        public void Visualize(CodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("CodeBlock");
            // The element is cast to the two visualizable interfaces to read the estimated counts;
            // the cast throws if it implements neither.
            var additionalAttributes = new Dictionary<string, string>(2) { { "EstimatedChildren", ((IContainerVisualizable)visObject).EstimatedChildrenCount.ToString(CultureInfo.InvariantCulture) }, { "EstimatedInterfaceRefs", ((IInterfaceRefsVisualizable)visObject).EstimatedInterfaceRefs.ToString(CultureInfo.InvariantCulture) } };
            WriteFEXmlAttributes(visObject, additionalAttributes);
            
            visObject.VisualizeInterfaceRefs(this, level);
            visObject.VisualizeChildren(this, level);

            m_Writer.WriteEndElement();
        }

        public void Visualize(DataBlockFunctionalElement visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");
            
            m_Writer.WriteStartElement("DataBlock");
            WriteFEXmlAttributes(visObject);
            
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// The three extra attributes come from the element's ident data access; bool and enum
        /// values use their ToString names, for example "True" or "False".
        /// </summary>
        public void Visualize(ImpactFunctionalElement visObject)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");
            m_Writer.WriteStartElement("ImpactFunctionalElement");
            var attributes = new Dictionary<string, string>(1)
            {
                { "Variable", ((global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IIdentOwner)visObject).IdentDataAccess.VariableName },
                { "Failsafe", ((global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IIdentOwner)visObject).IdentDataAccess.IsFailSafe.ToString() },
                { "OperandType", ((global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IIdentOwner)visObject).IdentDataAccess.OperandType.ToString() }
            };
            WriteFEXmlAttributes(visObject, attributes);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Initial and exit state flags are read through the IDBState view of the element and
        /// written next to the variable name.
        /// </summary>
        public void Visualize(DBStateImpactFunctionalElement visObject)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");
            m_Writer.WriteStartElement("DBStateImpactFunctionalElement");
            var attributes = new Dictionary<string, string>(1)
            {
                { "Variable", ((IIdentOwner)visObject).IdentDataAccess.VariableName },
                { "IsInitialState", ((IDBState)visObject).IsInitialState.ToString() },
                { "IsExitState", ((IDBState)visObject).IsExitState.ToString() }
            };
            WriteFEXmlAttributes(visObject, attributes);
            m_Writer.WriteEndElement();
        }

        public void Visualize(ReferenceObjectFunctionalElement visObject)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");
            m_Writer.WriteStartElement("ReferenceObjectFunctionalElement");
            WriteFEXmlAttributes(visObject);
            m_Writer.WriteEndElement();
        }

        public void Visualize(DBReferenceObjectFunctionalElement visObject)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");
            m_Writer.WriteStartElement("DBReferenceObjectFunctionalElement");
            WriteFEXmlAttributes(visObject);
            m_Writer.WriteEndElement();
        }
        
        /// <summary>
        /// Only the library Identifier is added to the common attributes; no children or interface
        /// references are written for this kind.
        /// </summary>
        public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("LibraryCodeBlockFunctionalElement");

            var additionalAttributes = new Dictionary<string, string>(1) { { "Identifier", visObject.Identifier }};
            WriteFEXmlAttributes(visObject, additionalAttributes);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing and opens no element, so there is nothing to close and the XML stays
        /// balanced.
        /// </summary>
        public void Visualize(IGlobalReferenceHandler visObject, int level)
        {
            // No visualization needed.
        }

        public void Visualize(BaseFunctionalElement visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            // The runtime type name becomes the element name; generic type names contain a
            // backtick (for example "List`1"), which is not allowed in an XML name, so it becomes
            // "List_1".
            m_Writer.WriteStartElement(visObject.GetType().Name.Replace('`', '_'));

            WriteFEXmlAttributes(visObject);
            m_Writer.WriteEndElement();
        }

        public void Visualize(GroupFunctionalElement visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            // Same type-name rule as the base overload, but the group's children follow the
            // attributes.
            m_Writer.WriteStartElement(visObject.GetType().Name.Replace('`', '_'));

            WriteFEXmlAttributes(visObject);

            visObject.VisualizeChildren(this, level);

            m_Writer.WriteEndElement();
        }

        public void Visualize(FSignatureContainer visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("FSignatures");
            // Count() enumerates the container once before the loop enumerates it again, so the
            // attribute is written while the start tag is still open.
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            foreach (var visObject2 in visObject)
            {
                visObject2.Visualize(this, level);
            }

            m_Writer.WriteEndElement();
        }

        public void Visualize(SignatureList visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("SignatureList");
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            // Cast throws InvalidCastException at the first item that is not an
            // IFSignatureProvider.
            foreach (var visObject2 in visObject.Cast<IFSignatureProvider>())
            {
                visObject2.Visualize(this, level);
            }

            m_Writer.WriteEndElement();
        }

        public void Visualize(ImpactList visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("ImpactList");
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            foreach (var visObject2 in visObject.Cast<IFSignatureProvider>())
            {
                visObject2.Visualize(this, level);
            }

            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes identifier, type and value, then nests the signature's own part tree as a Part
        /// element through the virtual part overload.
        /// </summary>
        public void Visualize(IFSignature visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("Signature");
            m_Writer.WriteAttributeString("Identifier", ((IFSignatureVisualizable)visObject).Name);
            m_Writer.WriteAttributeString("SigType", visObject.SignatureType.ToString());
            m_Writer.WriteAttributeString("Value", ((object)visObject.SignatureValue).ToString());
            Visualize((IFSignaturePart)visObject, level);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// A proxy writes only its identifying attributes and never expands parts, unlike the
        /// IFSignature overload.
        /// </summary>
        public void Visualize(FSignatureProxy visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");
            m_Writer.WriteStartElement("Signature");
            m_Writer.WriteAttributeString("Identifier", ((IFSignatureVisualizable)visObject).Name);
            m_Writer.WriteAttributeString("SigType", ((IFSignatureVisualizable)visObject).SigType.ToString());
            m_Writer.WriteAttributeString("Value", ((object)visObject.SignatureValue).ToString());
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Expands a part recursively. Sub-parts are written only while level &lt; 2. Traced from
        /// level 0: the part lists its children at level 1, those list their children at level 2,
        /// and parts at level 2 get no Parts element. Because level also carries tree depth, deeper
        /// elements show fewer part levels.
        /// </summary>
        public virtual void Visualize(IFSignaturePart visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            IFSignaturePartVisualizable visualizablePart = (IFSignaturePartVisualizable)visObject;
            m_Writer.WriteStartElement("Part");

            m_Writer.WriteAttributeString("Name", visualizablePart.ElementName);
            m_Writer.WriteAttributeString("BitWidth", visualizablePart.BitWidth.ToString());
            if (visualizablePart.HasPartSignature)
            {
                m_Writer.WriteAttributeString("PartSignature", visualizablePart.HasPartSignature ? ((object)visualizablePart.PartSignature).ToString() : "N.A.");
            }
            if (visualizablePart.HasData)
            {
                // A formatter consumer writes its data as nested elements in a Parts wrapper
                // through the shared formatter; any other part writes its data as one Data
                // attribute.
                if (visualizablePart is IVisualizationFormatterConsumer consumer)
                {
                    // Because this happens before the sub-part block, a part can end up with two
                    // Parts children: one with formatted data, one with sub-parts.
                    m_Writer.WriteStartElement("Parts");
                    consumer.ConsumeAndVisualize(XmlVisualizationFormatter);
                    m_Writer.WriteEndElement();
                }
                else
                {
                    m_Writer.WriteAttributeString("Data", visualizablePart.Data);
                }
            }
            // Parts is enumerated up to three times here (Any, Count, foreach), so the sequence
            // must give the same items each time.
            if (visObject.Parts.Any() && level < 2)
            {
                m_Writer.WriteStartElement("Parts");

                m_Writer.WriteAttributeString("Count", visObject.Parts.Count().ToString(CultureInfo.InvariantCulture));

                foreach (var visObject2 in visObject.Parts)
                {
                    Visualize(visObject2, level + 1);
                }
                m_Writer.WriteEndElement();
            }
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Each resolved sub-part is written through WritePartRelation; the cast throws if a part
        /// is not IFSignaturePartVisualizable.
        /// </summary>
        public void Visualize(FSignaturePartReferenceResolution visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("ResolvedSubParts");
            foreach (var visObject2 in visObject.Parts.Cast<IFSignaturePartVisualizable>())
            {
                WritePartRelation(visObject2, level);
            }
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Unlike VisualizeChildren, items here keep the caller's level and do not get level + 1.
        /// </summary>
        public void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("InterfaceReferences");

            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            foreach (var visObject2 in visObject)
            {
                visObject2.Visualize(this, level);
            }

            m_Writer.WriteEndElement();
        }

        public void Visualize(DedicatedReferences visObject)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("DedicatedReferences");

            m_Writer.WriteAttributeString("Identifier", visObject.Identifier);
            m_Writer.WriteAttributeString("Count", visObject.ReferencedElements.Count().ToString(CultureInfo.InvariantCulture));

            m_Writer.WriteStartElement("ReferencedElements");
            // Pos is the zero-based position in enumeration order, so the first referenced element
            // gets Pos="0".
            int indexCounter = 0;
            foreach (var feReferenceElement in visObject.ReferencedElements)
            {
                // Same backtick-to-underscore rule as the type-named overloads, so generic types
                // give valid element names.
                m_Writer.WriteStartElement(feReferenceElement.GetType().Name.Replace('`', '_'));
                m_Writer.WriteAttributeString("Pos", indexCounter.ToString(CultureInfo.InvariantCulture));
                m_Writer.WriteAttributeString("Name", feReferenceElement.Name);
                m_Writer.WriteEndElement();

                indexCounter++;
            }
            m_Writer.WriteEndElement();

            // The reference's signatures are written only after ReferencedElements is closed, so
            // they become siblings of it inside DedicatedReferences.
            visObject.FSignatures.Visualize(this);

            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// This is where tree depth grows: each child is visualized at level + 1, which later
        /// limits part expansion for that child's signatures.
        /// </summary>
        public void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level)
        {
            if (visObject == null) throw new ArgumentNullException("visObject");

            m_Writer.WriteStartElement("Children");
            m_Writer.WriteAttributeString("Count", visObject.Count().ToString(CultureInfo.InvariantCulture));

            foreach (var visObject2 in visObject)
            {
                visObject2.Visualize(this, level + 1);
            }

            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the attributes every functional element shares, then its signature collections as
        /// child elements. It must be called right after WriteStartElement, because attributes
        /// cannot follow child content.
        /// </summary>
        private void WriteFEXmlAttributes(BaseFunctionalElement visObject, Dictionary<string, string> extendedAttributes = null)
        {
            m_Writer.WriteAttributeString("PositionId", visObject.PositionID.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("Name", visObject.Name);
            m_Writer.WriteAttributeString("FEType", visObject.FEType.ToString());
            // Containers have no Negated attribute; only leaf-like elements write it.
            if (!(visObject is IContainerFunctionalElement))
            {
                m_Writer.WriteAttributeString("Negated", visObject.IsNegated.ToString());
            }
            // Extra attributes follow the common ones; a key that repeats a name already written,
            // such as "Name", makes XmlWriter throw for a duplicate attribute.
            if (extendedAttributes != null)
            {
                foreach (var attributePair in extendedAttributes)
                {
                    m_Writer.WriteAttributeString(attributePair.Key, attributePair.Value);
                }
            }

            // These three calls write child elements, which closes the start tag, so no attribute
            // can be written after them.
            visObject.FSignatures.Visualize(this);
            visObject.Signatures.Visualize(this);
            visObject.Impacts.Visualize(this);
        }

        /// <summary>
        /// Created on first use and reused for every part, and it writes through the same m_Writer
        /// as this class, so its output lands in place inside the open Parts element.
        /// </summary>
        private XmlPartVisualizationFormatter m_XmlVisualizationFormatter = null;
        private XmlPartVisualizationFormatter XmlVisualizationFormatter
        {
            get
            {
                if(m_XmlVisualizationFormatter == null)
                {
                    // Throwing here stops formatted output before it starts when no writer exists.
                    if (m_Writer != null)
                    {
                        m_XmlVisualizationFormatter = new XmlPartVisualizationFormatter(m_Writer);
                    }
                    else
                    {
                        throw new InvalidOperationException($"need an {nameof(XmlWriter)} to create a {nameof(XmlPartVisualizationFormatter)}");
                    }
                }
                return m_XmlVisualizationFormatter;
            }
        }

        /// <summary>
        /// Writes an outer Part with the part's basic attributes. While level &lt; 2, the full part
        /// visualization is nested inside at level + 1. Traced: at level 0 the inner copy runs at
        /// level 1 and still lists its sub-parts; at level 2 only the outer attributes are written.
        /// </summary>
        private void WritePartRelation(IFSignaturePartVisualizable part, int level)
        {
            m_Writer.WriteStartElement("Part");

            m_Writer.WriteAttributeString("Name", part.ElementName);
            m_Writer.WriteAttributeString("BitWidth", part.BitWidth.ToString());

            if (part.HasPartSignature)
            {
                m_Writer.WriteAttributeString("PartSignature", part.HasPartSignature ? ((object)part.PartSignature).ToString() : "N.A.");
            }

            if (part.HasData)
            {
                m_Writer.WriteAttributeString("Data", part.Data);
            }

            if (level < 2)
            {
                // The cast throws InvalidCastException if the visualizable part is not also an
                // IFSignaturePart.
                Visualize((IFSignaturePart)part, level + 1);
            }

            m_Writer.WriteEndElement();
        }
    }

    #endregion XmlVisualizer
}
