using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using System;
using IdentScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;

namespace Siemens.Welrator.PlcLanguages.MC7plus
{
  /// <summary>
  /// Converts between the Scope type and the OperandScope type used by the Ident Service.
  /// </summary>
  public static class ScopeExtensions
  {
    /// <summary>
    /// Converts a given value of the enumeration type Scope into the corresponding value of the
    /// enumeration type OperandScope used by the Ident Service.
    /// </summary>
    /// <returns>The corresponding enumeration value.</returns>
    public static IdentScope ToOperandScope(this Scope scope)
    {
      // The two switches are mirror images; a case added here needs its counterpart in
      // FromOperandScope so that a round trip returns the original value.
      switch (scope)
      {
      case Scope.Sc_Const:
      {
        return IdentScope.Constant;
      }
      case Scope.Sc_Local:
      {
        return IdentScope.Local;
      }
      case Scope.Sc_Global:
      {
        return IdentScope.Global;
      }
      case Scope.Sc_Var:
      {
        return IdentScope.Var;
      }
      case Scope.Sc_Interrupt:
      {
        return IdentScope.Interrupt;
      }
      case Scope.Sc_Label:
      {
        return IdentScope.Label;
      }
      case Scope.Sc_Timer:
      {
        return IdentScope.Timer;
      }
      case Scope.Sc_Counter:
      {
        return IdentScope.Counter;
      }
      case Scope.Sc_Block:
      {
        return IdentScope.Block;
      }
      case Scope.Sc_Symbol:
      {
        return IdentScope.Symbol;
      }
      case Scope.Sc_Unspecified:
      {
        return IdentScope.Unspecified;
      }
      case Scope.Sc_OrgBlock:
      {
        return IdentScope.OrgBlock;
      }
      // Any Scope value without a case, including a cast integer outside the enumeration, throws
      // instead of falling back to Unspecified.
      default:
      {
        throw new ArgumentOutOfRangeException(nameof(scope), scope, null);
      }
      }
    }

    /// <summary>
    /// Converts a given value of the enumeration type OperandScope into the corresponding value
    /// of the enumeration type Scope.
    /// </summary>
    /// <returns>The corresponding enumeration value.</returns>
    public static Scope FromOperandScope(this IdentScope scope)
    {
      // Each case reverses one case of ToOperandScope, so both methods must list the same twelve
      // pairs.
      switch (scope)
      {
      case IdentScope.Constant:
      {
        return Scope.Sc_Const;
      }
      case IdentScope.Local:
      {
        return Scope.Sc_Local;
      }
      case IdentScope.Global:
      {
        return Scope.Sc_Global;
      }
      case IdentScope.Var:
      {
        return Scope.Sc_Var;
      }
      case IdentScope.Interrupt:
      {
        return Scope.Sc_Interrupt;
      }
      case IdentScope.Label:
      {
        return Scope.Sc_Label;
      }
      case IdentScope.Timer:
      {
        return Scope.Sc_Timer;
      }
      case IdentScope.Counter:
      {
        return Scope.Sc_Counter;
      }
      case IdentScope.Block:
      {
        return Scope.Sc_Block;
      }
      case IdentScope.Symbol:
      {
        return Scope.Sc_Symbol;
      }
      case IdentScope.Unspecified:
      {
        return Scope.Sc_Unspecified;
      }
      case IdentScope.OrgBlock:
      {
        return Scope.Sc_OrgBlock;
      }
      // An OperandScope value that has no Scope counterpart throws rather than being mapped to
      // Sc_Unspecified.
      default:
      {
        throw new ArgumentOutOfRangeException(nameof(scope), scope, null);
      }
      }
    }
  }
}
