using Siemens.Welrator.Safety.Runtime.Cover;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
  /// <summary>
  /// This interface is only needed for a work around (without this interface several casts between base- and inherited interfaces would be necessary).
  /// </summary>
  internal interface IProviderCoverGenerator : ICoverGenerator
  {
    IFOpcUaProviderSchema ProviderSchema
    {
      get;
      set;
    }

    IFOpcUaDiagnosticProviderSchema DiagnosticSchema
    {
      get;
      set;
    }

    /// <summary>
    /// Rebuilds the provider cover schema and the diagnostic schema set on this generator.
    /// </summary>
    void UpdateSchema();
  }
}
