/*
 * Presents the same seven read-only provider values as IOpcUaProviderDataAccessor, but as an
 * IFSignatureCalculationDataProvider that also inherits IDebugDataProvider.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation
{
  internal interface IOpcUaProviderDataProvider : IFSignatureCalculationDataProvider, IDebugDataProvider
  {
    string BaseIdConfigured { get; }

    uint ProviderIdConfigured { get; }

    /// <summary>
    /// Only this and ProviderIdConfigured are uint. All other members are strings, so they must be
    /// converted before they can be compared with these two.
    /// </summary>
    uint SafetyStructureSignature { get; }

    string SafetyDataMapping { get; }

    string BaseIdMapping { get; }

    string ProviderIdMapping { get; }

    string InputSignalsMapping { get; }
  }
}
