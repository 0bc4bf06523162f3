using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
  public static class FSignatureValueExtensions
  {
    /// <summary>Aggregates a set of uint signatures to one uint signature. </summary>
    /// <param name="allSignatures">
    /// The allSignatures list. Must not containt nulls.
    /// If the list is empty, 0 is returned.
    /// If the calculated value is 0, an exception is thrown.
    /// </param>
    /// <returns>The aggregated signature.</returns>
    /// <seealso cref="T:Siemens.Welrator.Safety.Interface.SignatureService.IFSignatureValue{uint}" />
    public static uint AggregateCrc(this IEnumerable<IFSignatureValue<uint>> allSignatures)
    {
      if (allSignatures == null)
      {
        throw new ArgumentNullException("allSignatures");
      }

      IFSignatureCrc calc = new FSignatureCrc32(false);
      calc.CalcFuncSigCRC_Begin();

      // Tracked during the single pass so the sequence is not enumerated a second time just to
      // test for emptiness.
      bool hadAtLeastOneSignature = false;
      foreach(var signature in allSignatures)
      {
        hadAtLeastOneSignature = true;
        calc.CalcFuncSigCRC_NextValue((IFSignatureValue)signature);
      }

      //end before reading current value to get the all included!!!
      calc.CalcFuncSigCRC_End(false);

      // An empty input returns 0 without reading the CRC, and a computed 0 is rejected below, so a
      // caller can take 0 to mean no signatures were given.
      if (hadAtLeastOneSignature)
      {
        uint currentSignatureValue = calc.CurrentValue.GetValue<uint>();
        if (currentSignatureValue == 0)
        {
          // We should never reach this point, because the calculated CRC32 value can not become '0'.
          throw new System.InvalidOperationException("A signature of 0 is not allowed, because it represents an invalid signature!");
        }

        return currentSignatureValue;
      }

      return 0;
    }
  }
}
