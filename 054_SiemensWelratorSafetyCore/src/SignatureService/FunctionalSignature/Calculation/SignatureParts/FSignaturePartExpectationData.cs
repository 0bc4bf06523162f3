/*
 * Signature part for one node of a code block's compile signature expectation data, which is built
 * as a tree. The constructor creates one child part per child node through the factory, numbered
 * from zero, and names itself by its number and the node name. AddCalculationValue feeds the
 * node's own values into the shared CRC before recursing into the children, which is the reverse
 * of the base order, and it never feeds PartSignature. Visualization shows the raw values and
 * labels the part by its Identifier.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using System.Linq;
    using Interface.Compiler.Plus.CompileSignature;
    using Calculators.Factories;
    using Entities;
    using Factories;
    using Interface.SignatureService;
    using SignatureService.Factories;
    using Visualization;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    internal class FSignaturePartExpectationData : FSignaturePartSubPartCreator, IFSignaturePartVisualizable
    {
        private readonly ICodeBlockExpectationDataElement m_CalculationData;

        public FSignaturePartExpectationData(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, ICodeBlockExpectationDataElement calculationData, int number)
            : base(signaturePartFactory, fSignatureFactory, fElement, number + calculationData.Name)
        {
            m_CalculationData = calculationData;
            ResolveChildren(signaturePartFactory, fElement, calculationData);
        }

        public override IFSignatureValue PartSignature
        {
            get { return SignatureFactory.GetEmptySignatureValue(); }
        }

        public override bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator)
        {
            var res = true;

            if (m_CalculationData.HasValues)
            {
                // Own values come before the children; moving this call after the loop changes the
                // resulting CRC.
                AddDataToCrc(ref crcCalculator);
            }

            foreach (var part in Parts.OfType<IFSignaturePartCalculatable>())
            {
                // &= visits all children even after one fails; the result is true only if every
                // child succeeds.
                res &= part.AddCalculationValue(calculatorFactory, signatureTypeGroup, ref crcCalculator);
            }

            return res;
        }

        private void ResolveChildren(IFSignaturePartFactory signaturePartFactory, IFEFSignatureCalculationDataProvider fElement, ICodeBlockExpectationDataElement calculationData)
        {
            if (calculationData.HasChildren)
            {
                var correspondingNumber = 0;
                foreach (var child in calculationData.GetChildren())
                {
                    // Numbers follow the order of GetChildren (0, 1, 2, ...), so reordering the
                    // children changes every child identifier.
                    AddSignaturePart(signaturePartFactory.GetFSignaturePart(FSignaturePartType.CompileSignatureExpectationData, (IFunctionalElement)fElement, child, correspondingNumber++));
                }
            }
        }

        private void AddDataToCrc(ref IFSignatureCrc crcCalculator)
        {
            foreach (var value in m_CalculationData.Values)
            {
                crcCalculator.CalcFuncSigCRC_NextValue(value);
            }
        }

        protected override string DataForVisualization
        {
            get
            {
                // Values are concatenated with no separator; "N.A." appears only when there are no
                // values.
                return m_CalculationData.HasValues ? string.Concat(m_CalculationData.Values) : "N.A.";
            }
        }

        protected override bool HasDataForVisualization
        {
            get
            {
                return m_CalculationData.HasValues;
            }
        }

        string IFSignaturePartVisualizable.ElementName
        {
            // Re-implements the interface member to use Identifier, which carries the number and
            // node name, instead of the type name the base shows.
            get { return ConcerningElement.Name + " - " + Identifier; }
        }
    }
}
