/*
 * Writes an ASCII text overview of a program's functional signatures to a stream, working as a
 * visitor over the element tree. Visualize(IFProgramFETree) writes a header, the program name and
 * type, and the two overall signatures. It then writes the program's signature list and visits
 * each child as a runtime group at level 1, and finally flushes and closes the writer. Runtime
 * groups and F-blocks write a line and recurse into their elements one tab deeper. Code, data and
 * library blocks write compensation values and calculated signatures beneath their name. Groups,
 * impacts, references and signature parts produce no output here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.FPlugin.Visualization
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    [UsedImplicitly]
    class TextVisualizer : IVisualizer
    {
        private readonly StreamWriter m_Writer;

        public TextVisualizer(Stream stream)
        {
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
            m_Writer.WriteLine("Overview of functional signatures");
            m_Writer.WriteLine("=======================================");
            // The tree must also implement IContainerFunctionalElement, and every child must be an
            // IRuntimegroupFETree, or the casts here and in the loop throw InvalidCastException.
            var fepTree = (IContainerFunctionalElement)tree;
            m_Writer.WriteLine("{0} Type: {1}", fepTree.Name, fepTree.FEType);
            m_Writer.WriteLine(" OverallFunctionalSignature  : {0}", tree.CalculatedSignatures.OverallFunctionalSignature);
            m_Writer.WriteLine(" OverallSystemSignature      : {0}", tree.CalculatedSignatures.OverallSystemSignature);
            // At level 0 the "Calculated FSignatures" heading for the program starts with no tabs.
            fepTree.FSignatures.Visualize(this, 0);

            foreach (var c in ((IContainerFunctionalElement)tree).Children)
            {
                ((IRuntimegroupFETree)c).Visualize(this, 1);
            }
            m_Writer.Flush();
            // Closing the writer also closes the caller's stream, so an instance cannot be reused
            // for a second tree.
            m_Writer.Close();
        }

        public void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
            if (runtimegroupFeTree == null)
            {
                throw new ArgumentNullException("runtimegroupFeTree");
            }

            WriteStartIndents(level);
            // WriteLine followed by the next WriteStartIndents leaves an empty line between this
            // header and its "Calculated FSignatures" heading.
            m_Writer.WriteLine("- {0} Type: {1}", runtimegroupFeTree.Name, runtimegroupFeTree.FEType);
            runtimegroupFeTree.FSignatures.Visualize(this, level);

            // The level rises only after the group's own signatures, so its elements and
            // additional elements sit one tab deeper than its signature heading.
            ++level;
            #region Add all additional elements
            foreach (var afe in runtimegroupFeTree)
            {
                afe.Visualize(this, level);
            }

            // Additional elements are listed after the regular elements at the same depth, each
            // dispatching to the overload for its own type.
            foreach (var tAfeContainer in ((IContainerFunctionalElement)runtimegroupFeTree).AdditionalElements.Elements)
            {
                tAfeContainer.Visualize(this, level);
            }

            #endregion
        }

        public void Visualize(IFobFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            m_Writer.WriteLine("- {0} Type: {1}", visObject.Name, visObject.FEType);
            visObject.FSignatures.Visualize(this, level);

            // As with runtime groups, the F-block's children are indented one tab deeper than its
            // own signature list.
            ++level;
            #region Add all children
            foreach (var iBFE in visObject)
            {
                iBFE.Visualize(this, level);
            }
            #endregion

        }

        public void Visualize(CodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            // Write is used here, not WriteLine, so the next indented entry directly follows the
            // block name without an empty line.
            m_Writer.Write("- {0} Type: {1}", visObject.Name, visObject.FEType);

            // Compensation values, signatures and additional properties are all nested one tab
            // under the block name.
            ++level;
            VisualizeCompensationValues(visObject, level);
            visObject.FSignatures.Visualize(this, level);
            // Only code blocks write the additional PropagationSystemSignature entry.
            VisualizeAdditionalProperties(visObject, level);
        }

        public void Visualize(CompileSignatureCodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            // Compile-signature blocks write signatures but no compensation values.
            m_Writer.Write("- {0} Type: {1}", visObject.Name, visObject.FEType);

            ++level;
            visObject.FSignatures.Visualize(this, level);
        }

        public void Visualize(UserKnowHowProtectedBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            // The "(!KHP!)" marker sets know-how protected blocks apart from ordinary code blocks,
            // which otherwise use the same layout.
            m_Writer.Write("- {0} (!KHP!) Type: {1}", visObject.Name, visObject.FEType);

            ++level;
            VisualizeCompensationValues(visObject, level);
            visObject.FSignatures.Visualize(this, level);
        }

        public void Visualize(DataBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            m_Writer.Write("- {0} Type: {1}", visObject.Name, visObject.FEType);

            ++level;
            VisualizeCompensationValues(visObject, level);
            visObject.FSignatures.Visualize(this, level);
        }

        public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            m_Writer.Write("- {0} Type: {1}", visObject.Name, visObject.FEType);

            ++level;
            VisualizeCompensationValues(visObject, level);
            visObject.FSignatures.Visualize(this, level);
        }

        public void Visualize(DBStateImpactFunctionalElement visObject)
        {

        }

        public void Visualize(ImpactFunctionalElement visObject)
        {

        }

        public void Visualize(ReferenceObjectFunctionalElement visObject)
        {

        }

        public void Visualize(DBReferenceObjectFunctionalElement visObject)
        {

        }

        public void Visualize(Core.SignatureService.FunctionalSignature.Entities.IGlobalReferenceHandler visObject, int level)
        {
            // No visualization needed.
        }

        public void Visualize(BaseFunctionalElement visObject, int level)
        {

        }

        public void Visualize(GroupFunctionalElement visObject, int level)
        {

        }

        public void Visualize(FSignatureContainer visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            // Each signature entry follows on its own line one tab deeper than this heading.
            m_Writer.Write("  Calculated FSignatures:");
            foreach (var s in visObject) s.Visualize(this, level + 1);
        }

        public void Visualize(SignatureList visObject, int level)
        {

        }

        public void Visualize(ImpactList visObject, int level)
        {

        }

        public void Visualize(IFSignature visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            // The signature must also implement IFSignaturePartVisualizable, or the cast throws.
            // Its BitWidth is printed under the label "Type", followed by the signature value.
            m_Writer.Write("   - '{0}' Type:{1}, Sig: {2}", visObject.Identifier, ((IFSignaturePartVisualizable)visObject).BitWidth, visObject.SignatureValue);
        }

        public void Visualize(FSignatureProxy visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            // Proxies write only the identifier and the value, with no bit width.
            m_Writer.Write("   - '{0}' Sig: {1}", visObject.Identifier, visObject.SignatureValue);
        }

        public void Visualize(IFSignaturePart visObject, int level)
        {

        }

        public void Visualize(FSignaturePartReferenceResolution visObject, int level)
        {

        }

        public void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level)
        {

        }

        public void Visualize(DedicatedReferences visObject)
        {

        }

        public void Visualize(IExtensionBasedFunctionalElement extensionBasedElement, int level)
        {
            if (extensionBasedElement == null)
            {
                throw new ArgumentNullException("extensionBasedElement");
            }

            // Only the wrapped base element's name, type and signatures are written. Its children
            // are not visited here.
            var element = extensionBasedElement.GetBaseFunctionalElement();

            WriteStartIndents(level);
            m_Writer.WriteLine("- {0} Type: {1}", element.Name, element.FEType);
            element.FSignatures.Visualize(this, level);
        }

        public void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level)
        {
            if (visObject == null)
            {
                throw new ArgumentNullException("visObject");
            }

            WriteStartIndents(level);
            // Count() enumerates the sequence once and the foreach enumerates it again, so a
            // lazily produced sequence is evaluated twice.
            m_Writer.Write(" o '{0}' Count:{1} ", "ChildrenElements", visObject.Count());

            // Children go one level deeper than the count line and dispatch by their own types.
            foreach (var b in visObject) b.Visualize(this, level + 1);
        }
        #endregion

        private void WriteStartIndents(int count)
        {
            m_Writer.Write(m_Writer.NewLine);
            for (var i = 0; i < count; i++) m_Writer.Write('\t');
        }

        private void VisualizeAdditionalProperties(CodeBlockFunctionalElement visObject, int level)
        {
            WriteStartIndents(level);
            m_Writer.Write("  Additional properties:");
            ++level;
            WriteStartIndents(level);
            // The property line is one tab deeper than its heading, and the value is formatted
            // with its default ToString.
            m_Writer.Write("   - 'PropagationSystemSignature' Sig: {0} ", visObject.PropagationSystemSignature);
        }

        private void VisualizeCompensationValues(BaseFunctionalElement visObject, int level)
        {
            WriteStartIndents(level);
            // The heading is written even when no signature type has a compensation value, in
            // which case nothing follows it.
            m_Writer.Write("CompensationValues");
            // Every FSignatureType value is tested in the order Enum.GetValues returns, and only
            // types for which HasCompensationValue is true are printed. The element must implement
            // IFEFSignatureCalculationDataProvider, or the cast throws.
            foreach (var signatureType in
                ((FSignatureType[])Enum.GetValues(typeof(FSignatureType))).Where
                    (signatureType => ((IFEFSignatureCalculationDataProvider)visObject).HasCompensationValue(signatureType)))
            {
                WriteStartIndents(level + 1);
                // The value is read as uint and printed in decimal one tab deeper, for example a
                // compensation value of 42 gives "<type name> = 42".
                m_Writer.Write(string.Format("{0} = {1}", signatureType, 
                    Convert.ToUInt32(((IFEFSignatureCalculationDataProvider)visObject).GetCompensationValue(signatureType).GetValue<uint>()).ToString()));
            }
        }
    }
}
