using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  /// <summary>
  /// Provides access to the calculation of the functional hardware signature of an F-block.
  /// </summary>
  internal interface IPlainFunctionalSignature : IDisposable
  {
    /// <summary>
    /// Performs a calculation of the overall signature, this without a calculation of all signatures e.g. block signatures.
    /// DOES NOT USE green compensating.
    /// </summary>
    /// <returns>The various types of signatures the calculation consists of.</returns>
    IFunctionalSignatures CalculateAllSignatures();

    /// <summary>
    /// Performs a calculation of all signatures, but also provides all block signature values, but not store them as known how protection properies nor provide FCC summands.
    /// DOES NOT USE green compensating, if block signatures already are compensated they will be normally calcualted. In the process block signatures remain untouched.
    /// In the chain 'plain' -> 'coded' -> 'safetyHardwareExtension' this has signature calculation do the job by its own, so the following steps may consider the returned IFunctionalSignaturesData only.
    /// </summary>
    /// <returns>The various types of signatures the calculation consists of.</returns>
    IFunctionalSignaturesData<UInt32> CalculateAndProvideAllSignaturesWithoutCompensatingIntegration();

    /// <summary>
    /// Stores the functional signature calculation of the given blocks as KnowHowProtection information. No Green Compensation applied.
    /// </summary>
    /// <param name="fBlocks">Iterate over plain blocks</param>
    void CalculateAndStoreUserKnowHowProtectionInformation(IEnumerable<IFBlock> fBlocks);
  }
}
