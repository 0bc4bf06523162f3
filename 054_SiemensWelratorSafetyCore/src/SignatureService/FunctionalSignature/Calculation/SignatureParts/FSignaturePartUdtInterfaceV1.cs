/*
 * Computes the signature part for a UDT interface. PerformCalculatePart runs only for the
 * FunctionalSignature64 and CompileSignature groups, and only when a UDT can be found on the
 * concerning element. It then creates a CRC calculator for the group and passes it, the UDT and a
 * fresh ValueDatas to the UDT interface definition calculator that the factory supplies. The
 * ValueDatas filled during that run back the visualization members until ReInitializeValues clears
 * it, so a calculation must happen before this part has anything to visualize.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using FOM = Siemens.Welrator.Safety.Interface.FOM;

    internal class FSignaturePartUdtInterfaceV1 : FSignaturePartToCalculate, IPartValueElementsProvider
    {
        /// <summary>
        /// Passed unchanged to the factory each time a UDT interface definition calculator is
        /// requested.
        /// </summary>
        protected readonly IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;
        protected readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;
        protected ValueDatas m_ValueDatas;

        public FSignaturePartUdtInterfaceV1(
            IFSignaturePartFactory signaturePartFactory,
            IFSignatureFactory fSignatureFactory,
            IFEFSignatureCalculationDataProvider fElement,
            IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory,
            IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
            : base(
                signaturePartFactory,
                fSignatureFactory,
                fElement,
                FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.UdtInterface))
        {
            this.m_BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory ?? throw new ArgumentNullException("blockInterfaceSignatureCalculatorFactory");
            this.m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator ?? throw new ArgumentNullException("blockInterfaceSignatureCalculator");
        }

        /// <summary>
        /// True only once a signature value has been stored, so an irrelevant group or a missing
        /// UDT does not set it here.
        /// </summary>
        public override bool HasPartSignature => this.m_SignatureValue.HasValue;

        /// <summary>
        /// Returns true in every case, including when the group is not relevant or no UDT is found
        /// and nothing is computed.
        /// </summary>
        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            if (this.IsCalculationRelevant(signatureTypeGroup) && this.TryExtractUdt(out var udt))
            {
                IFSignatureCrc crcCalculator = this.SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
                this.m_SignatureValue = this.CalculateUdtInterfaceDefintionSignature(crcCalculator, udt);
            }

            return true;
        }

        protected virtual bool IsCalculationRelevant(FSignatureTypeGroup signatureTypeGroup)
        {
            return signatureTypeGroup == FSignatureTypeGroup.FunctionalSignature64 || signatureTypeGroup == FSignatureTypeGroup.CompileSignature;
        }

        public override void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue)
        {
            // Cleared before the base reset so that visualization data from a previous calculation
            // is no longer reported.
            this.m_ValueDatas = null;
            base.ReInitializeValues(partsResetted, bitWidth, initialValue);
        }

        protected override bool HasDataForVisualization => this.m_ValueDatas != null;

        /// <summary>
        /// Always yields exactly one element, which is null when no calculation has run since the
        /// last reset.
        /// </summary>
        public IEnumerable<IVisualizationFormatterConsumer> ValueElements => new[] { this.m_ValueDatas };

        /// <summary>
        /// A new ValueDatas is created on every call, so each calculation replaces the elements
        /// gathered by the previous one rather than adding to them.
        /// </summary>
        protected virtual IFSignatureValue CalculateUdtInterfaceDefintionSignature(IFSignatureCrc crcCalculator, FOM.IUdt udt)
        {
            this.m_ValueDatas = new ValueDatas();
            return this.m_BlockInterfaceSignatureCalculatorFactory
                .GetUdtInterfaceDefinitionSignatureCalculator(this.m_BlockInterfaceSignatureCalculator)
                .CalculateUdtInterfaceSignature(crcCalculator, udt, this.m_ValueDatas);
        }

        private bool TryExtractUdt(out FOM.IUdt udt)
        {
            udt = null;
            // Structure-typed operands are accepted as well as UDT-typed ones. The UDT is taken
            // directly when present, otherwise from the compile interface member when it is a UDT,
            // and stays null if neither source provides one.
            if (this.ConcerningElement is IIdentOwner identOwner && identOwner.HasIdent)
            {
                if (identOwner.IdentDataAccess.OperandType == TypeClass._Udt || identOwner.IdentDataAccess.OperandType == TypeClass._Structure)
                {
                    if (identOwner.IdentDataAccess.HasUdt)
                    {
                        udt = identOwner.IdentDataAccess.Udt;
                    }
                    else if (identOwner.IdentDataAccess.HasDataMember && identOwner.IdentDataAccess.CompileInterfaceMember.IsUdt)
                    {
                        udt = identOwner.IdentDataAccess.CompileInterfaceMember.Udt;
                    }
                }
            }

            // Success means a UDT was found, which lets the caller skip the calculation for
            // elements without one.
            return udt != null;
        }
    }
}
