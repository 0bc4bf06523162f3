/*
 * Computes the functional signature part for one OPC UA provider. It feeds the provider's seven
 * values into a CRC for the requested signature type group and stores the final value. The source
 * element must be an IOpcUaProviderDataProvider, which the constructor checks so that later casts
 * succeed. The same element also supplies the debug text shown when the part is visualized.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation.SignatureParts
{
    /// <summary>
    /// FSignaturePart for a OpcUa provider.
    /// </summary>
    internal class FSignaturePartOpcUaProviderProperties : FSignaturePartToCalculate
    {
        /// <summary>
        /// Initializes a new instance of the FSignaturePartOpcUaProviderProperties class.
        /// </summary>
        /// <param name="signaturePartFactory">The FSignaturePartFactory.</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        /// <param name="fElement">The IFEFSignatureCalculationDataProvider.</param>
        public FSignaturePartOpcUaProviderProperties(IFSignaturePartFactory signaturePartFactory,
            IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
            : base(signaturePartFactory, fSignatureFactory, fElement,
            FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.OpcUaProviderProperties))
        {
            // The base constructor has already run with the element at this point; this check
            // rejects any other element type, so PerformCalculatePart and DataForVisualization can
            // cast without testing.
            if (!(fElement is IOpcUaProviderDataProvider))
            {
                throw new FunctionalSignatureCalculationException(
                    "An instance of FSignaturePartOpcUaProviderProperties needs an IOpcUaProviderDataProvider as source element");
            }
        }

        /// <summary>
        /// Performs the calculation of this part
        /// </summary>
        /// <param name="calculatorFactory">The calculatorFactory</param>
        /// <param name="signatureTypeGroup">The signatureTypeGroup</param>
        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory,
            FSignatureTypeGroup signatureTypeGroup)
        {
            // A fresh CRC object is created on each call and not kept between calls.
            IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

            var dataSource = (IOpcUaProviderDataProvider)ConcerningElement;

            // The order of these seven values defines the signature: reordering, adding or
            // removing one changes m_SignatureValue for every provider. Unmapped slots contribute
            // the string "none".
            crc.CalcFuncSigCRC_NextValue(dataSource.BaseIdConfigured);
            crc.CalcFuncSigCRC_NextValue(dataSource.ProviderIdConfigured);
            crc.CalcFuncSigCRC_NextValue(dataSource.SafetyStructureSignature);
            crc.CalcFuncSigCRC_NextValue(dataSource.SafetyDataMapping);
            crc.CalcFuncSigCRC_NextValue(dataSource.BaseIdMapping);
            crc.CalcFuncSigCRC_NextValue(dataSource.ProviderIdMapping);
            crc.CalcFuncSigCRC_NextValue(dataSource.InputSignalsMapping);

            // The result is stored in the inherited m_SignatureValue. The method returns true in
            // every case, and failures surface only as exceptions thrown while reading the data
            // source.
            m_SignatureValue = crc.CalcFuncSigCRC_End(false);

            return true;
        }

        protected override string DataForVisualization
        {
            get { return ((IOpcUaProviderDataProvider)ConcerningElement).GetDebugInfo().DebugInfo; }
        }

        protected override bool HasDataForVisualization
        {
            get
            {
                // The type test guards the cast, so this getter returns false instead of throwing
                // for any other element type.
                return ConcerningElement is IOpcUaProviderDataProvider &&
                       ((IOpcUaProviderDataProvider)ConcerningElement).GetDebugInfo().HasDebugInfo;
            }
        }
    }
}
