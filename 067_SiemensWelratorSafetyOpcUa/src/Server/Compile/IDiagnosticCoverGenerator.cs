using Siemens.Welrator.Safety.Runtime.Cover;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
  /// <summary>
  /// This interface is only needed for a work around (without this interface several casts between base- and inherited interfaces would be necessary).
  /// </summary>
  internal interface IDiagnosticCoverGenerator : ICoverGenerator
  {
    IFOpcUaDiagnosticProviderSchema DiagnosticCoverSchema
    {
      get; set;
    }

    /// <summary>
    /// Rebuilds the diagnostic cover schema after its providers changed.
    /// </summary>
    void UpdateSchema();
  }
}
