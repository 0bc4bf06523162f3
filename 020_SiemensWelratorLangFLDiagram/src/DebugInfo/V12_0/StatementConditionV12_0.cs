namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
  /// <summary>
  /// There are no explicit values, so members number from 0 (UNDEF) in declaration order. Inserting
  /// a member shifts every later number.
  /// </summary>
  public enum StatementConditionV12_0
  {
    UNDEF,
    RLO,
    NOT_RLO,
    BR,
    NOT_BR,
    OV,
    NOT_OV,
    OS,
    NOT_OS,
    EQ,
    NE,
    GT,
    LT,
    GE,
    LE,
    UO,
    NU,
    A1,
    A0,
    OR,
    NOT_OR,
    STA,
    NOT_STA,
    NFL,
    NOT_NFL,
    NOT_EQ,
    NOT_NE,
    NOT_GT,
    NOT_LT,
    NOT_GE,
    NOT_LE,
    NOT_UO,
    NOT_NU,
    BigOr,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Undef = 34,
  }
}
