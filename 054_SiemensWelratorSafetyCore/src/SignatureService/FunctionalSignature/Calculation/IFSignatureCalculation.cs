using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.SignatureService.FunctionalSignature.Telemetry;
using Siemens.Welrator.Safety.Telemetry;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Approach for signature calculation
    /// - first phase - calculation of part signatures
    /// - optional additional compilation value per signature type
    /// - optional for extended instances jump the signature compiler plugin into the signature calculation
    /// - second phase - combination of part signatures
    /// </summary>
    interface IFSignatureCalculation
    {
      
        /// <summary>
        /// Marked for high frequency telemetry, so it is expected to be called often; the system
        /// variant is not marked.
        /// </summary>
        [HighFrequentTelemetry(typeof(FSignatureCalculationTelemetryData))]
        bool CalculateFProgramFSignature(IFProgramFETree tree, FSignatureTypeGroup fSignatureTypeGroup);

        /// <summary>
        /// Computes the system signature over the same tree for the given group.
        /// </summary>
        bool CalculateSystemFSignature(IFProgramFETree tree, FSignatureTypeGroup fSignatureTypeGroup);
    }
}
