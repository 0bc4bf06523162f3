/*
 * Computes the library-block identifier part of a functional signature, but only for the
 * FunctionalSignature64 and CompileSignature groups. An identifier exists only for plain library
 * source blocks, including coded system blocks that wrap one, and for CPU communication blocks
 * from template programming in the PLC group. For those, the library block's version GUID string
 * is fed to a fresh CRC. In all other cases no value is stored and PerformCalculatePart still
 * returns true. The visualization properties call the same TryGetLibBlockIdentifier, so they
 * always agree with the calculation.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartLibBlockIdentifier : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartLibBlockIdentifier(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LibBlockIdentifier))
    {

    }

    #endregion

    public override bool HasPartSignature
    {
      get
      {
        return m_SignatureValue.HasValue;
      }
    }

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // For any other group the stored value is left as it is, so HasPartSignature stays false
      // unless an earlier call stored one.
      if (signatureTypeGroup == FSignatureTypeGroup.FunctionalSignature64 || signatureTypeGroup == FSignatureTypeGroup.CompileSignature)
      {
        string libBlockIdentifier;
        if (TryGetLibBlockIdentifier(out libBlockIdentifier))
        {
          IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

          // The stored value is the one returned by feeding the single identifier string;
          // CalcFuncSigCRC_End is not called on this path.
          m_SignatureValue = crc.CalcFuncSigCRC_NextValue(libBlockIdentifier);
        }
      }

      return true;
    }

    private bool TryGetLibBlockIdentifier(out string identifier)
    {
      IFBlock block = ((IBlockFSignatureCalculationDataProvider)ConcerningElement).GetFBlock();

      // The plain-library test is checked first; either test is enough to yield the block's
      // version GUID.
      if (IsPlainLibrarySourceBlock(block.FBlockExtension) ||
          IsCpuCommBlock(block.FBlockExtension))
      {
        // The IFLibraryBlock extension is cast to ILibraryBlock to read VersionGuid, which is
        // turned into its string form.
        identifier = ((ILibraryBlock)block.GetFBlockExtension<IFLibraryBlock>()).VersionGuid.ToString();
        return true;
      }

      // On failure the out value is String.Empty, not null.
      identifier = String.Empty;
      return false;
    }

    private bool IsCpuCommBlock(IFBlockExtension block)
    {
      // All four conditions must hold. Example: a CpuComm block in the PLC group from another
      // origin yields no identifier.
      return block.Role == BlockMainRole.CpuComm &&
             block.Origin == BlockOrigin.TemplatePrograming &&
             block.Group == BlockGroup.PLC &&
             block is IFCpuComBlock;
    }

    private bool IsPlainLibrarySourceBlock(IFBlockExtension block)
    {
      // A coded system block counts only if it has a plain block and that block is a plain library
      // source block; the short-circuit means PlainBlock is read only after HasPlainBlock is true.
      return (block is IFPlainLibrarySourceBlock ||
              (block is IFCodedSystemBlock &&
               ((IFCodedBlock)(IFCodedSystemBlock)block).HasPlainBlock &&
               ((IFCodedBlock<IFPlainSourceBlock>)(IFCodedSystemBlock)block).PlainBlock is IFPlainLibrarySourceBlock));
    }

    #region DataPane

    protected override string DataForVisualization
    {
      get
      {
        string libBlockIdentifier;

        // Shows "N.A." when no signature has been stored or the block yields no identifier; the
        // identifier is looked up again rather than taken from the stored value.
        return HasPartSignature && TryGetLibBlockIdentifier(out libBlockIdentifier) ? libBlockIdentifier : "N.A.";
      }
    }

    protected override bool HasDataForVisualization
    {
      get
      {
        string libBlockIdentifier;

        return HasPartSignature && TryGetLibBlockIdentifier(out libBlockIdentifier);
      }
    }
    #endregion
  }
}
