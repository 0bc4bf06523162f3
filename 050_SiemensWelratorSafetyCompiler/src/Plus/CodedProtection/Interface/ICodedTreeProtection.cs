namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface {
  /// <summary>
  /// PrepareProtect runs before Protect.
  /// </summary>
  internal interface ICodedTreeProtection {
    void PrepareProtect();

    void Protect();

    /// <summary>
    /// This method protects only the initial values of global data.
    /// Used by Plus tooling to replace the result of the old tooling.
    /// </summary>
    void ProtectData();
  }
}
