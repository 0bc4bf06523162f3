/*
 * Determines the F-program element tree for a chosen signature type group and reports success by
 * its return value. Implementations are disposable.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    interface IFSignatureDetermination : IDisposable
    {
        bool DetermineSignature(FSignatureTypeGroup signatureGroup, out IFProgramFETree fProgramFeTree);
    }
}
