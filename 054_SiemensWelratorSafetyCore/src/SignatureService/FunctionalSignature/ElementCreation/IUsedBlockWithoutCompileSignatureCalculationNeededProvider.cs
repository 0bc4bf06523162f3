/*
 * Exposes an IFCodeBlock sequence together with a bool flag telling whether that sequence has been
 * determined.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  internal interface IUsedBlockWithoutCompileSignatureCalculationNeededProvider
  {
    bool UsedBlockWithoutCompileSignatureCalculationNeededDetermined { get; }

    IEnumerable<IFCodeBlock> UsedBlockWithoutCompileSignatureCalculationNeeded { get; }
  }
}
