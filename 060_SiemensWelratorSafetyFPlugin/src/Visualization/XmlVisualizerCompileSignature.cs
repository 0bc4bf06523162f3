/*
 * Writes a functional-signature tree as XML to the given stream. The nesting is
 * FunctionalElementDescription, then FProgram, then one Runtimegroup per group, FOB elements, and
 * Part elements with optional Parts lists. Visualize(tree) is the entry point: it hands this
 * visualizer to the tree, which calls back into the other overloads. It then closes the writer, so
 * each instance can render only one tree.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.FPlugin.Visualization
{
    [UsedImplicitly]
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    internal class XmlVisualizerCompileSignature : XmlVisualizer
    {
        #region Methods

        public XmlVisualizerCompileSignature(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// The writer is flushed and closed here, so any later write through this instance fails.
        /// </summary>
        public override sealed void Visualize(IFProgramFETree tree)
        {
            m_Writer.WriteStartElement("FunctionalElementDescription");
            m_Writer.WriteStartElement("FProgram");
            tree.VisualizeChildren(this, 0);
            m_Writer.WriteEndElement();
            m_Writer.WriteEndElement();
            m_Writer.Flush();
            m_Writer.Close();
        }

        public override sealed void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
            if (runtimegroupFeTree == null)
            {
                throw new ArgumentNullException("runtimegroupFeTree");
            }

            m_Writer.WriteStartElement("Runtimegroup");
            // Each child receives level 0 regardless of the level passed in, so part depth
            // counting restarts below every group.
            foreach (IFobFunctionalElement visObject in runtimegroupFeTree)
            {
                visObject.Visualize(this, 0);
            }

            m_Writer.WriteEndElement();
        }

        public override sealed void Visualize(IFobFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            m_Writer.WriteStartElement("FOB");
            // As with groups, each block starts again at level 0, so the nesting limit below
            // applies per block.
            foreach (IBlockFunctionalElement functionalElement in visObject)
            {
                functionalElement.Visualize(this, 0);
            }

            m_Writer.WriteEndElement();
        }

        #region XmlVisualizer overrides

        public override sealed void Visualize(IFSignaturePart visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            // The cast throws InvalidCastException for a part that is not also
            // IFSignaturePartVisualizable.
            IFSignaturePartVisualizable fVis = (IFSignaturePartVisualizable)visObject;

            m_Writer.WriteStartElement("Part");
            m_Writer.WriteAttributeString("Name", fVis.ElementName);
            m_Writer.WriteAttributeString("BitWidth", fVis.BitWidth.ToString());
            // Name and BitWidth are always written. PartSignature and Data are written only when
            // present, so readers must treat both as optional.
            if (fVis.HasPartSignature)
            {
                m_Writer.WriteAttributeString(
                    "PartSignature",
                    fVis.HasPartSignature ? (fVis.PartSignature).ToString() : "N.A.");
            }
     
            if (fVis.HasData)
            {
                m_Writer.WriteAttributeString("Data", fVis.Data);
            }
   

            // The limit is chosen from each node's own type. For an ordinary part entered at level
            // 0, levels 0 and 1 list their parts; a level-2 child is written but its Parts element
            // is left out. Expectation data keeps expanding up to level 99.
            int levelEnding = 2;
            if (visObject is FSignaturePartExpectationData)
            {
                levelEnding = 100;
            }

            if (visObject.Parts.Any() && level < levelEnding)
            {
                m_Writer.WriteStartElement("Parts");
                // The count is formatted with the invariant culture, so the attribute reads the
                // same on every machine.
                m_Writer.WriteAttributeString(
                    "Count",
                    visObject.Parts.Count().ToString(CultureInfo.InvariantCulture));
                foreach (IFSignaturePart item in visObject.Parts)
                {
                    Visualize(item, level + 1);
                }

                m_Writer.WriteEndElement();
            }

            m_Writer.WriteEndElement();
        }
        #endregion

        #endregion
    }
}
