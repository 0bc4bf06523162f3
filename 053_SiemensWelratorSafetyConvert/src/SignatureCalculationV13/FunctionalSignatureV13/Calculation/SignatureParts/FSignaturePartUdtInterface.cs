/*
 * Calculates a UDT interface definition signature for an element whose identifier refers to a
 * struct or UDT. The work is delegated to a calculator obtained from the block interface
 * calculator factory. Calculation happens only for the FunctionalSignature64 group and only when a
 * UDT is found; otherwise the cached value is left unchanged. HasPartSignature then depends on
 * whether a value exists, so the part can add nothing to the parent CRC.
 */
using System;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartUdtInterface : FSignaturePartToCalculate
  {
    private readonly IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;
    private readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;

    public FSignaturePartUdtInterface(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.UdtInterface))
    {
      if (blockInterfaceSignatureCalculatorFactory == null)
        throw new ArgumentNullException(nameof (blockInterfaceSignatureCalculatorFactory));
      if (blockInterfaceSignatureCalculator == null)
        throw new ArgumentNullException(nameof (blockInterfaceSignatureCalculator));
      m_BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory;
      m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
    }

    /// <summary>
    /// The base class always reports a part signature; this class reports one only when the cached
    /// value has a value, and otherwise AddCalculationValue skips the CRC step.
    /// </summary>
    public override bool HasPartSignature => m_SignatureValue.HasValue;

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // For the 64-bit group this recomputes on each call without checking IsCalculated; for any
      // other group nothing is stored.
      if (signatureTypeGroup == FSignatureTypeGroup.FunctionalSignature64 && TryExtractUdt(out IUdt udt))
      {
        IFSignatureCrc fsignatureCrc = this.SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
        m_SignatureValue = CalculateUdtInterfaceDefintionSignature(fsignatureCrc, udt);
      }
      return true;
    }

    private IFSignatureValue CalculateUdtInterfaceDefintionSignature(
      IFSignatureCrc crcCalculator,
      IUdt udt)
    {
      // A new ValueDatas instance is created for each calculation.
      ValueDatas valueDatas = new ValueDatas();
      return m_BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceDefinitionSignatureCalculator(m_BlockInterfaceSignatureCalculator).CalculateUdtInterfaceSignature(crcCalculator, udt, valueDatas);
    }

    private bool TryExtractUdt(out IUdt udt)
    {
      udt = null;
      IIdentOwner funcElem = this.ConcerningElement as IIdentOwner;
      if (funcElem != null && funcElem.HasIdent)
      {
        // Only the Struct and Udt operand types are inspected; every other type leaves udt null,
        // and the method returns false.
        switch (funcElem.IdentDataAccess.OperandType)
        {
          case TypeClass.Struct:
          case TypeClass.Udt:
            // The identifier's own UDT is tried first; the compiled interface member's UDT is used
            // only when there is none and that member is a UDT.
            if (funcElem.IdentDataAccess.HasUdt)
              udt = funcElem.IdentDataAccess.Udt;
            else if (funcElem.IdentDataAccess.HasDataMember && funcElem.IdentDataAccess.CompileInterfaceMember.IsUdt)
              udt = funcElem.IdentDataAccess.CompileInterfaceMember.Udt;
            break;
        }
      }
      return udt != null;
    }
  }
}
