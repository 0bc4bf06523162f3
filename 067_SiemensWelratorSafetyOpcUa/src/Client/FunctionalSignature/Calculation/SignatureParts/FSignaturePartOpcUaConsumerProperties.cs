/*
 * Computes the functional signature part for an OPC UA consumer's properties. PerformCalculatePart
 * reads the consumer parameters from the concerning element through IOpcUaConsumerDataProvider and
 * feeds them one at a time into a single CRC. It then stores the finished value in
 * m_SignatureValue. Two of the inputs are signatures themselves, one over the safety data UDT's
 * interface definition and one over the start values of the user pass values member. Each of those
 * is computed with its own fresh CRC by a calculator from the injected factory. The same
 * provider's debug info is exposed for visualization.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation.SignatureParts
{
    internal class FSignaturePartOpcUaConsumerProperties : FSignaturePartToCalculate
    {
        private readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;
        private readonly IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;

        public FSignaturePartOpcUaConsumerProperties(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.FSignaturePartOpcUaConsumerProperties))
        {
            // The casts of ConcerningElement in the methods below expect the
            // IOpcUaConsumerDataProvider that this check demands.
            if (!(fElement is IOpcUaConsumerDataProvider))
            {
                throw new FunctionalSignatureCalculationException($"An instance of FSignaturePartOpcUaConsumerProperties needs an IOpcUaConsumerDataProvider as source element");
            }
            m_BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory;
            m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
        }

        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            IFSignatureCrc fsigCrc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
            IOpcUaConsumerDataProvider opcUaProvider = (IOpcUaConsumerDataProvider)ConcerningElement;
            
            // The order of these calls is part of the signature, so reordering, adding or removing
            // a value changes the resulting CRC.
            fsigCrc.CalcFuncSigCRC_NextValue(opcUaProvider.SafetyProviderIDConfigured);
            fsigCrc.CalcFuncSigCRC_NextValue(opcUaProvider.SafetyConsumerIDConfigured);
            fsigCrc.CalcFuncSigCRC_NextValue(opcUaProvider.SafetyBaseIDConfigured);
            fsigCrc.CalcFuncSigCRC_NextValue(opcUaProvider.SafetyProviderLevel);
            fsigCrc.CalcFuncSigCRC_NextValue(opcUaProvider.SafetyStructureSignature);
            fsigCrc.CalcFuncSigCRC_NextValue(opcUaProvider.SafetyConsumerTimeout);
            fsigCrc.CalcFuncSigCRC_NextValue(opcUaProvider.DesignatedCycleTime);

            // The flag enters the CRC as a single byte, 1 for true and 0 for false.
            byte operatorAckNecessary = (byte)(opcUaProvider.SafetyOperatorAckNecessary ? 1 : 0);

            fsigCrc.CalcFuncSigCRC_NextValue(operatorAckNecessary);
            // The ushort limit is widened before it is fed in; for example, a limit of 2 is fed as
            // the uint 2.
            fsigCrc.CalcFuncSigCRC_NextValue((uint)opcUaProvider.SafetyErrorIntervalLimit);
            fsigCrc.CalcFuncSigCRC_NextValue(CalculateUdtInterfaceDefinitionSignature(opcUaProvider.SafetyDataUdt, signatureTypeGroup));
            fsigCrc.CalcFuncSigCRC_NextValue(CalculateUserEvtalinblePassValuesSignature(signatureTypeGroup));
            m_SignatureValue = fsigCrc.CalcFuncSigCRC_End(false);
            return true;
        }

        private IFSignatureValue CalculateUserEvtalinblePassValuesSignature(FSignatureTypeGroup signatureTypeGroup)
        {
            // A new, empty ValueDatas is passed, so the calculator gets no extra values beyond the
            // member itself.
            ICompileInterfaceMember passValues = ((IOpcUaConsumerDataProvider)ConcerningElement).GetUserEvtalinblePassValuesUdt();
            IFSignatureCrc fSignatureCrc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
            return m_BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceStartValueSignatureCalculator(m_BlockInterfaceSignatureCalculator).CalculateUdtInterfaceSignature(fSignatureCrc, passValues, new ValueDatas());
        }

        private IFSignatureValue CalculateUdtInterfaceDefinitionSignature(IUdt udt, FSignatureTypeGroup signatureTypeGroup)
        {
            IFSignatureCrc fsigCrc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
            ValueDatas valueDatas = new ValueDatas();
            // This follows the same pattern as the pass values signature, but uses the definition
            // calculator and the UDT itself rather than a compile interface member.
            return m_BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceDefinitionSignatureCalculator(m_BlockInterfaceSignatureCalculator).CalculateUdtInterfaceSignatureWithValue(fsigCrc, udt, valueDatas);
        }

        protected override string DataForVisualization => ((IOpcUaConsumerDataProvider)ConcerningElement).GetDebugInfo().DebugInfo;

        /// <summary>
        /// The type is tested before the cast, so this returns false for another element type
        /// instead of throwing.
        /// </summary>
        protected override bool HasDataForVisualization => ConcerningElement is IOpcUaConsumerDataProvider && ((IOpcUaConsumerDataProvider)ConcerningElement).GetDebugInfo().HasDebugInfo;
    }
}
