/*
 * Writes the compile-signature view of an F-program tree as XML through the base class's writer.
 * Visualize(tree) opens FunctionalElementDescription and FProgram and lets the tree call back into
 * the other overloads for its children. It then flushes and closes the writer, so it must be the
 * last call on an instance. Each runtime group and FOB writes one element around whatever its
 * members write, and each signature part writes a Part element with its attributes and, within a
 * depth limit, its nested parts.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

// ReSharper disable InconsistentNaming

namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13
{
    /// <summary>
    /// Canonical output as XML written into a stream.
    /// </summary>
    [UsedImplicitly]
    class XmlVisualizerCompileSignature : XmlVisualizer
    {
        public XmlVisualizerCompileSignature(Stream stream) : base(stream)
        {
        }

        public sealed override void Visualize(IFProgramFETree tree)
        {
            m_Writer.WriteStartElement("FunctionalElementDescription");

            m_Writer.WriteStartElement("FProgram");
            ((IContainerVisualizable)tree).VisualizeChildren(this, 0);
            m_Writer.WriteEndElement();

            m_Writer.WriteEndElement();


            m_Writer.Flush();
            // Closing the writer ends the output, so no further writes through this visualizer can
            // succeed.
            m_Writer.Close();
        }

        public sealed override void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
            if (runtimegroupFeTree == null)
            {
                throw new ArgumentNullException(nameof(runtimegroupFeTree));
            }
            m_Writer.WriteStartElement("Runtimegroup");
            foreach (var fobFunctionalElement in runtimegroupFeTree)
            {
                ((IVisualizable)fobFunctionalElement).Visualize(this, 0);
            }
            m_Writer.WriteEndElement();
        }

        
        public sealed override void Visualize(IFobFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }
            m_Writer.WriteStartElement("FOB");
            foreach (var blockFunctionalElement in visObject)
            {
                ((IVisualizable)blockFunctionalElement).Visualize(this, 0);
            }
            m_Writer.WriteEndElement();
        }

        public sealed override void Visualize(IFSignaturePart visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException(nameof(visObject));
            }
            // The cast requires every visualized part to implement IFSignaturePartVisualizable; a
            // part that does not fails here with InvalidCastException.
            var reader = (IFSignaturePartVisualizable)visObject;
            m_Writer.WriteStartElement("Part");
            m_Writer.WriteAttributeString("Name", reader.ElementName);
            m_Writer.WriteAttributeString("BitWidth", reader.BitWidth.ToString());
            if (reader.HasPartSignature)
            {
                m_Writer.WriteAttributeString("PartSignature", reader.HasPartSignature ? reader.PartSignature.ToString() : "N.A.");
            }
            if (reader.HasData)
            {
                m_Writer.WriteAttributeString("Data", reader.Data);
            }
            // This limits nesting by level. A part visualized at level 0 writes its children at
            // level 1, and those write theirs at level 2. Parts at level 2 write no Parts element,
            // so at most three levels of Part appear under one level-0 part.
            const int tooDeep = 2;
            if (visObject.Parts.Any() && level < tooDeep)
            {
                m_Writer.WriteStartElement("Parts");

                // Count is written with the invariant culture so its text does not depend on the
                // machine's locale. Parts is enumerated separately for Any, Count and the loop.
                m_Writer.WriteAttributeString("Count", visObject.Parts.Count().ToString(CultureInfo.InvariantCulture));
                foreach (var part in visObject.Parts)
                {
                    Visualize(part, level + 1);
                }
                m_Writer.WriteEndElement();
            }
            m_Writer.WriteEndElement();
        }
    }
}
