using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.PostCompile {
  /// <summary>
  /// Nothing here finalizes signatures. Callers do that between the timestamp update and the
  /// cleanup.
  /// </summary>
  internal interface ISystemSignatureUpdater {
    /// <summary>
    /// Before the fSystem signatures can actually be finalized, the SystemInfo needs to be updated (the SignatureHistory-item).
    /// </summary>
    void UpdateCompileTimeStampIfNeccessary(IFCpu cpu, bool isCompileResultValid, bool needsFinishOfFSignature);

    /// <summary>
    /// Deletes temporary signature trees that are not needed anymore from the transient SystemInfoConfigurationPool
    /// (Should be called right after the signatures are finalized).
    /// </summary>
    void CleanupTransientFunctionalSignatureTrees(IFCpu cpu);
  }
}
