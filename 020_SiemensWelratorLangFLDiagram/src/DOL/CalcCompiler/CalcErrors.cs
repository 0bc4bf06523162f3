/*
 * Maps each calculation compiler error condition to a BlockLogicError code, and lists the
 * calculation operation symbols and the token kinds an expression is split into. Because the error
 * entries are const, each use is replaced by its enum value at compile time.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler
{
  using BlockLogicError = Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError;
  /// <summary>
  /// All codes come from the BL_CALCBOX range except NO_DATATYPE, which reuses a parse error code.
  /// </summary>
  internal static class CalcErrors
  {
    internal const BlockLogicError NO_EQUATION = BlockLogicError.BL_CALCBOX_1001;
    internal const BlockLogicError NO_DATATYPE = BlockLogicError.BL_PARSE_11B2;
    internal const BlockLogicError INVALID_OPERATION_FOR_DATATYPE = BlockLogicError.BL_CALCBOX_1000;
    internal const BlockLogicError UNKNOWN_INPUT = BlockLogicError.BL_CALCBOX_1002;
    internal const BlockLogicError UNKNOWN_SYMBOL = BlockLogicError.BL_CALCBOX_1003;
    internal const BlockLogicError MISSING_CLOSE_BRACKET = BlockLogicError.BL_CALCBOX_1004;
    internal const BlockLogicError MISSING_OPEN_BRACKET = BlockLogicError.BL_CALCBOX_1005;
    internal const BlockLogicError MISSING_OPERATOR_BETWEEN_BRACKET_CLOSE_AND_BRACKET_OPEN = BlockLogicError.BL_CALCBOX_1006;
    internal const BlockLogicError MISSING_OPERATOR_BETWEEN_SYMBOL_AND_OPEN_BRACKET = BlockLogicError.BL_CALCBOX_1007;
    internal const BlockLogicError MISSING_OPERATOR_BETWEEN_CLOSE_BRACKET_AND_SYMBOL = BlockLogicError.BL_CALCBOX_1008;
    internal const BlockLogicError MISSING_OPERAND = BlockLogicError.BL_CALCBOX_1009;
    internal const BlockLogicError MISSING_OPERATOR_BETWEEN_OPERANDS = BlockLogicError.BL_CALCBOX_100A;
    internal const BlockLogicError MISSING_OPERAND_BETWEEN_OPERATORS = BlockLogicError.BL_CALCBOX_100B;
    internal const BlockLogicError MISSING_OPERATOR = BlockLogicError.BL_CALCBOX_100C;
    internal const BlockLogicError MISSING_BRACKET_BETWEEN_OPERATION_AND_OPERAND = BlockLogicError.BL_CALCBOX_100D;
  }

  /// <summary>
  /// Defines known calculation task operation symbols
  /// </summary>
  public enum CalcOps
  {
    /// <summary>
    /// None is 0, so an unset or default CalcOps means no operation; the values are explicit and
    /// run without gaps from 0 to 30, so casting an integer in that range yields a named member.
    /// </summary>
    None = 0,
    Open = 1,
    Close = 2,
    Add = 3,
    Sub = 4,
    Mul = 5,
    Div = 6,
    Mod = 7,
    Expt = 8,
    And = 9,
    Or = 10,
    Xor = 11,
    Sin = 12,
    Cos = 13,
    Tan = 14,
    Asin = 15,
    Acos = 16,
    Atan = 17,
    Ln = 18,
    Exp = 19,
    Frac = 20,
    Trunc = 21,
    Round = 22,
    Ceil = 23,
    Floor = 24,
    Swap = 25,
    Inv = 26,
    Sqr = 27,
    Sqrt = 28,
    Neg = 29,
    Abs = 30,


  };

  /// <summary>
  /// UNDEF is first, so a default CalcTokenType is UNDEF, which is distinct from INVALID.
  /// </summary>
  internal enum CalcTokenType
  {
    UNDEF,
    INVALID,
    INPUT,
    UNARY,
    BINARY,
    OPEN,
    CLOSE,
  };
}
