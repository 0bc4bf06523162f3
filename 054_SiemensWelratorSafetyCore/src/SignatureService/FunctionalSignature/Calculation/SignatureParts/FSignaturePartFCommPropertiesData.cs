/*
 * Computes the communication-properties part of a functional signature from an
 * IFCommunicationDataProvider. PerformCalculatePart feeds a fresh CRC in a fixed order: name,
 * timeout, direction, the signature of the UDT's interface definition, and then one optional tail
 * value. The two nested signatures come from calculators handed out by the injected factory, each
 * bound to the injected block-interface calculator and each given its own fresh CRC and
 * ValueDatas. The constructor checks the element type and both dependencies before any of this can
 * run.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartFCommPropertiesData : FSignaturePartToCalculate
  {
    /// <summary>
    /// Passed to the factory each time a UDT calculator is requested; the factory and this
    /// calculator are always used together.
    /// </summary>
    private readonly IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;
    private readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;

    #region CTOR

    public FSignaturePartFCommPropertiesData(IFSignaturePartFactory signaturePartFactory,
                                             IFSignatureFactory fSignatureFactory, 
                                             IFEFSignatureCalculationDataProvider fElement, 
                                             IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory,
                                             IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.CommunicationPropertiesData))
    {
      if (!(fElement is IFCommunicationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartFCommPropertiesData needs an IFCommunicationDataProvider as source element");
      }

      // Both dependencies are required; a null argument throws ArgumentNullException at
      // construction, not later during calculation.
      m_BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory ?? throw new ArgumentNullException(nameof(blockInterfaceSignatureCalculatorFactory));
      m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator ?? throw new ArgumentNullException(nameof(blockInterfaceSignatureCalculator));
    }

    #endregion

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
      IFCommunicationDataProvider dataProvider = ((IFCommunicationDataProvider)ConcerningElement);

      crc.CalcFuncSigCRC_NextValue(dataProvider.CommunicationName);
      // Timeout and Direction are cast to uint so that each enters the CRC through the
      // unsigned-integer overload.
      crc.CalcFuncSigCRC_NextValue((uint)dataProvider.Timeout);
      crc.CalcFuncSigCRC_NextValue((uint)dataProvider.Direction);

      // The nested definition signature is computed in full first and then fed as one value into
      // the outer CRC.
      crc.CalcFuncSigCRC_NextValue(CalculateUdtInterfaceDefintionSignature(dataProvider.Udt, signatureTypeGroup));

      IFSignatureValue startValueSignature;
      // The result decides which tail value, if any, ends the CRC input.
      bool isValueUsed = TryGetUserEvtalinbleUdtMemberData(signatureTypeGroup, out startValueSignature);

      if ( isValueUsed)
      {
        crc.CalcFuncSigCRC_NextValue(startValueSignature);
      }

      // A start-value signature and the fixed byte 0x7B never both enter the CRC. Example:
      // HasPassValues is true and no user UDT exists, so the input is name, timeout, direction,
      // definition signature, 0x7B. With no pass values and no user UDT, the input ends after the
      // definition signature.
      if (dataProvider.HasPassValues && !isValueUsed)
      {
        crc.CalcFuncSigCRC_NextValue((byte)0x7B);
      }



      m_SignatureValue = crc.CalcFuncSigCRC_End(false);

      return true;
    }

    /// <summary>
    /// Yields a start-value signature only when the provider reports a relevant UDT member;
    /// otherwise startValueSignature stays null and the method returns false.
    /// </summary>
    private bool TryGetUserEvtalinbleUdtMemberData(FSignatureTypeGroup signatureTypeGroup, out IFSignatureValue startValueSignature)
    {
      startValueSignature = null;

      ICompileInterfaceMember udtMember;

      if (TryGetRelevantUdtForUserDefinedValues((IFCommunicationDataProvider)ConcerningElement, out udtMember))
      {
        // A separate CRC is used so the nested signature is independent of the outer CRC's state.
        IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
        IValueDatas valueDatas = new ValueDatas();

        startValueSignature = m_BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceStartValueSignatureCalculator(m_BlockInterfaceSignatureCalculator).
                              CalculateUdtInterfaceSignature(crc, udtMember, valueDatas);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Forwards to the provider's TryGetUserEvtalinbleUdt, returning its result and its out value
    /// unchanged.
    /// </summary>
    private bool TryGetRelevantUdtForUserDefinedValues(IFCommunicationDataProvider dataProvider, out ICompileInterfaceMember udtMember)
    {
      if (dataProvider.TryGetUserEvtalinbleUdt(out udtMember))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Builds the UDT interface definition signature with its own CRC and an empty ValueDatas,
    /// using the definition calculator that the factory binds to the block-interface calculator.
    /// </summary>
    private IFSignatureValue CalculateUdtInterfaceDefintionSignature(IUdt udt, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
      ValueDatas valueDatas = new ValueDatas();

      return m_BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceDefinitionSignatureCalculator(m_BlockInterfaceSignatureCalculator).
                                        CalculateUdtInterfaceSignatureWithValue(crc, udt, valueDatas);
    }

    #region DataPane

    protected override string DataForVisualization
    {
      get
      {
        return ((IFCommunicationDataProvider)ConcerningElement).GetDebugInfo().DebugInfo;
      }
    }


    protected override bool HasDataForVisualization
    {
      get
      {
        return ConcerningElement is IFCommunicationDataProvider && ((IFCommunicationDataProvider)ConcerningElement).GetDebugInfo().HasDebugInfo;
      }
    }

    #endregion


  }
}
