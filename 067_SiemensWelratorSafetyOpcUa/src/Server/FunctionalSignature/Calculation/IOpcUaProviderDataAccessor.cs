/*
 * Exposes one provider's configured identifiers, structure signature and mapping strings as
 * read-only values, and inherits IDebugInfoData. It declares the same seven properties, with the
 * same types, as IOpcUaProviderDataProvider.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation
{
  internal interface IOpcUaProviderDataAccessor : IDebugInfoData
  {
    string BaseIdConfigured { get; }

    /// <summary>
    /// The configured provider id is numeric, while the configured base id and every mapping value
    /// are strings.
    /// </summary>
    uint ProviderIdConfigured { get; }

    uint SafetyStructureSignature { get; }

    string SafetyDataMapping { get; }

    string BaseIdMapping { get; }

    string ProviderIdMapping { get; }

    string InputSignalsMapping { get; }
  }
}
