using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
  /// <summary>
  /// Implementation of data access for coded properties only idents.
  /// </summary>
  /// <seealso cref="IFSignatureValue" />
  internal class CodedOnlyIdentDataAccess : BaseIdentDataAccess
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CodedOnlyIdentDataAccess"/> class.
    /// </summary>
    /// <param name="functionalSignatureBlFactory">The functional signature bl factory.</param>
    /// <param name="identWrapper">The ident wrapper provides access to the business logic functional signature values.</param>
    public CodedOnlyIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper) :
      base(functionalSignatureBlFactory, identWrapper, false)
    {
    }

    /// <summary>
    /// Returns own calculated identity value.
    /// </summary>
    public override IFSignatureValue GetIdentityValue()
    {
      // A checksum object is created on each call and fed only the two values below, so idents
      // with the same property marker and variable name always get the same identity value.
      IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);

      crc.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
      // The variable name is also returned as FETypeName, so renaming the variable changes both
      // the identity value and the type name.
      crc.CalcFuncSigCRC_NextValue(IdentWrapper.VariableName);

      return crc.CurrentValue;
    }

    /// <summary>
    /// Gets functional signature TypeName.
    /// </summary>
    public override string FETypeName => IdentWrapper.VariableName;
  }
}
