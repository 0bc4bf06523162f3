/*
 * Declares one operation that updates a provider from a diagnostic schema and a provider schema
 * passed together.
 */
namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
  internal interface IProviderBlockGenerator
  {
    void UpdateProvider(
      IFOpcUaProvider provider,
      IFOpcUaDiagnosticProviderSchema diagnosticSchema,
      IFOpcUaProviderSchema providerSchema);
  }
}
