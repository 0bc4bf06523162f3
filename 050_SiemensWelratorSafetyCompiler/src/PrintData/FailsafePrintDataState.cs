using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.PrintData {
  /// <summary>
  /// Unknown comes first, so a default value reads as Unknown rather than Unprotected.
  /// </summary>
  public enum FailsafeProgramProtectionState {
    Unknown,
    PasswordProtected,
    Unprotected,
    UmacProtected,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    PasswordProtectionNo = 4,
    PasswordProtectionYes = 5,
    UmacProtectionYes = 6,
}

  public enum FailsafePrintParameterTypeKey {
    Profibus,
    Ethernet,
    ThirdParty
  }

  /// <summary>
  /// The values are distinct powers of two and can be combined as flags. For example, Step7 |
  /// FSystemBlocks gives 5.
  /// </summary>
  static public class FailsafeVersionId {
    public const int Step7 = 1;
    public const int Safety = 2;
    public const int FSystemBlocks = 4;
  }
}
