/*
 * Signature part that identifies a callee parameter by its section and its position there. The
 * section name and position are appended to the type suffix, so parts for different parameters of
 * the same caller get different identifiers. The same two values are hashed to form the signature
 * value.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using Calculators.Factories;
    using Entities;
    using Factories;
    using Interface.SignatureService;
    using SignatureService.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    internal class FSignaturePartCalleeParameterIdentity : FSignaturePartToCalculate
    {
        private readonly string m_SectionName;
        private readonly uint m_SectionPos;

        public FSignaturePartCalleeParameterIdentity(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, string sectionName, uint sectionPos)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.CalleeParameterIdentity) + sectionName + sectionPos)
        {
            this.m_SectionName = sectionName;
            this.m_SectionPos = sectionPos;
            // The check runs after the base constructor and the field assignments, so an element
            // that is not an IBlockCaller is rejected with FunctionalSignatureCalculationException
            // only after base setup.
            if (!(fElement is IBlockCaller))
            {
                throw new FunctionalSignatureCalculationException("An instance of FSignaturePartCalleeParameterIdentity needs an blockcaller as source element");
            }
        }

        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            var crcCalculator = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
            // The name is hashed first and then the position; swapping them changes the value.
            crcCalculator.CalcFuncSigCRC_NextValue(m_SectionName);
            crcCalculator.CalcFuncSigCRC_NextValue(m_SectionPos);
            m_SignatureValue = crcCalculator.CalcFuncSigCRC_End();
            return true;
        }

        protected override string DataForVisualization
        {
            get
            {
                // For section "In" and position 2 this gives "Section:In- Pos:2".
                return "Section:" + m_SectionName + "- Pos:" + m_SectionPos;
            }
        }

        protected override bool HasDataForVisualization
        {
            // Always true, since every instance carries a section and position to show.
            get { return true; }
        }
    }
}
