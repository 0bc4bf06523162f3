/*
 * Writes a plain ASCII listing of the IO wiring groups of a program tree to a stream, working as a
 * visitor. Visualize(IFProgramFETree) writes a header and passes the visitor to the tree's
 * IoWirings element at level 1. It then flushes and closes the writer, so one instance serves one
 * tree. Each group writes its name, order algorithm and bracketed signature values, then its
 * children inside braces one tab deeper. Most other overloads write nothing, so only groups and
 * their signatures appear in the listing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.FPlugin.Visualization
{
    [UsedImplicitly]
    class IoWiringsVisualizer : IVisualizer
    {

        private readonly StreamWriter m_Writer;
        /// <summary>
        /// Each group visit sets this to whether that group's order is OrderVariant, and nested
        /// groups overwrite it, so it holds the value of the group started most recently.
        /// </summary>
        private bool m_CurrentGroupIsOrdered;

        public IoWiringsVisualizer(Stream stream)
        {
            // With ASCII encoding, characters outside ASCII in names are written as replacement
            // characters rather than causing an exception.
            m_Writer = new StreamWriter(stream, Encoding.ASCII);
        }

        #region IVisualizer implementation

        public void Visualize(IFProgramFETree tree)
        {
            if (tree == null)
            {
                throw new ArgumentNullException("tree");
            }

            m_Writer.WriteLine();
            m_Writer.WriteLine("IoWirings");
            m_Writer.WriteLine("=======================================");

            // Level 1 means the top group's lines start with one tab.
            tree.IoWirings.Visualize(this, 1);
            m_Writer.Flush();
            // Closing the writer also closes the stream passed to the constructor, so the caller
            // cannot write to it afterwards.
            m_Writer.Close();
        }

        public void Visualize(GroupFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            m_Writer.Write("Group '{0}' ({1}", visObject.Name, visObject.Order.ToString());
            m_CurrentGroupIsOrdered = visObject.Order == FSignatureOrderAlgorithm.OrderVariant;

            // The container passes level+1, but the IFSignature overload ignores the level, so
            // every value stays on the header line.
            visObject.FSignatures.Visualize(this, level);

            m_Writer.Write(")");
            // Braces go on their own lines at the group's indent, and children go one tab deeper
            // because VisualizeChildren adds one.
            WriteStartIndents(level);
            m_Writer.Write("{");

            VisualizeChildren(visObject, level);

            WriteStartIndents(level);
            m_Writer.Write("}");
        }

        public void Visualize(FSignatureContainer visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            foreach (var s in visObject) s.Visualize(this, level + 1);
        }

        public void VisualizeChildren(
            System.Collections.Generic.IEnumerable<IFunctionalElement> visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            foreach (var e in GetFunctionalElements(visObject))
            {
                // Each element calls back into the overload for its own type, so nested groups
                // recurse through Visualize(GroupFunctionalElement).
                e.Visualize(this, level + 1);
            }
        }

        private System.Collections.Generic.IEnumerable<IFunctionalElement> GetFunctionalElements(
            System.Collections.Generic.IEnumerable<IFunctionalElement> visObject)
        {
            var group = visObject as GroupFunctionalElement;

            // Only order-invariant groups are sorted, and any other input keeps its enumeration
            // order. For children 'B', 'A'(9) and 'A'(3), ordering by name and then by the system
            // hardware signature value gives A(3), A(9), B.
            if (group != null && group.Order == FSignatureOrderAlgorithm.OrderInvariant)
            {
                return group.OrderBy(t => t.Name)
                    .ThenBy(t => t.GetFElementFSignature(FSignatureType.SystemHardwareSignature)
                        .SignatureValue.GetValue<long>());
            }

            return visObject;
        }

        public void Visualize(IFSignature visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            // The value is read as UInt64 and written without a line break, so it continues the
            // current group header line.
            m_Writer.Write(" [{0}]", visObject.SignatureValue.GetValue<UInt64>());
        }

        public void Visualize(SignatureList visObject, int level)
        {
        }

        public void Visualize(Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.IFSignaturePart visObject, int level)
        {
        }

        public void Visualize(Core.SignatureService.FunctionalSignature.Entities.IGlobalReferenceHandler visObject, int level)
        {
        }

        /// <summary>
        /// This overload and the remaining ones write nothing, so those element kinds do not appear
        /// in the IO wiring listing.
        /// </summary>
        public void Visualize(BaseFunctionalElement visObject, int level)
        {
            // No visualization needed.
        }

        public void Visualize(DedicatedReferences visObject)
        {
        }

        public void Visualize(ImpactList visObject, int level)
        {
        }

        public void Visualize(FSignatureProxy visObject, int level)
        {
        }

        public void Visualize(Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.FSignaturePartReferenceResolution visObject,
            int level)
        {
        }

        public void Visualize(DBStateImpactFunctionalElement visObject)
        {
        }
        
        public void Visualize(ImpactFunctionalElement visObject)
        {
        }

        public void Visualize(DBReferenceObjectFunctionalElement visObject)
        {
        }

        public void Visualize(ReferenceObjectFunctionalElement visObject)
        {
        }

        public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
        {
        }

        public void Visualize(CompileSignatureCodeBlockFunctionalElement visObject, int level)
        {
        }

        public void Visualize(UserKnowHowProtectedBlockFunctionalElement visObject, int level)
        {
        }

        public void Visualize(CodeBlockFunctionalElement visObject, int level)
        {
        }

        public void Visualize(DataBlockFunctionalElement visObject, int level)
        {
        }

        public void Visualize(IFobFunctionalElement visObject, int level)
        {
        }

        public void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
        }

        public void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level)
        {
        }

        public void Visualize(IExtensionBasedFunctionalElement extensionBasedElement, int level)
        {
        }
        #endregion

        /// <summary>
        /// Every entry starts with a line break and then count tabs, so after the header's own
        /// WriteLine the first group follows an empty line.
        /// </summary>
        private void WriteStartIndents(int count)
        {
            m_Writer.Write(m_Writer.NewLine);
            for (var i = 0; i < count; i++) m_Writer.Write('\t');
        }
    }
}
