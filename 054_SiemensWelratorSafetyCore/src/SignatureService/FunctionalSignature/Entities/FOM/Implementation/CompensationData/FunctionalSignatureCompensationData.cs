/*
 * Plain holder for compensation data: a data format version, the signature version that needs
 * compensation, compensation values per signature version and type, and the original signature
 * values per type. The dictionaries are get-only but mutable, and the storage converter fills them
 * in place after construction.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Interface.SignatureService;
  
  internal class FunctionalSignatureCompensationData : IFunctionalSignatureCompensationData
  {
    /// <summary>
    /// Starts empty: both dictionaries are new and the needed-for version is None; CreateNew in the
    /// storage converter uses this form with V1.
    /// </summary>
    public FunctionalSignatureCompensationData(FunctionalSignatureCompensationDataVersion functionalSignatureCompensationDataVersion = FunctionalSignatureCompensationDataVersion.V1)
    {
      this.SignatureCompensationDataVersion = functionalSignatureCompensationDataVersion;
      this.FunctionalSignatureCompensationValues = new Dictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>>();
      this.FunctionalSignatureCompensationNeededForVersion = FunctionalSignatureVersion.None;
      this.FunctionalSignatureOriginalSignatureValues = new Dictionary<FSignatureType, uint>();
    }

    /// <summary>
    /// Chains to the first constructor, then replaces its empty dictionaries with the given ones,
    /// keeping references to the caller's dictionaries rather than copies; null for either
    /// dictionary throws ArgumentNullException.
    /// </summary>
    public FunctionalSignatureCompensationData(FunctionalSignatureVersion functionalSignatureCompensationNeededForVersion, IDictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>> functionalSignatureCompensationValues, IDictionary<FSignatureType, uint> functionalSignatureOriginalSignatureValues, FunctionalSignatureCompensationDataVersion functionalSignatureCompensationDataVersion = FunctionalSignatureCompensationDataVersion.V1)
      : this(functionalSignatureCompensationDataVersion)
    {
      this.FunctionalSignatureCompensationNeededForVersion = functionalSignatureCompensationNeededForVersion;
      this.FunctionalSignatureCompensationValues = functionalSignatureCompensationValues ?? throw new ArgumentNullException("functionalSignatureCompensationValues");
      this.FunctionalSignatureOriginalSignatureValues = functionalSignatureOriginalSignatureValues ?? throw new ArgumentNullException("functionalSignatureOriginalSignatureValues");
    }

    public FunctionalSignatureCompensationDataVersion SignatureCompensationDataVersion { get; set; }
    public FunctionalSignatureVersion FunctionalSignatureCompensationNeededForVersion { get; set; }
    public IDictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>> FunctionalSignatureCompensationValues { get; }
    public IDictionary<FSignatureType, uint> FunctionalSignatureOriginalSignatureValues { get; }
  }
}
