/*
 * Pairs one DTL member with the two operands to be compared for that member. A static switch maps
 * each member to the type class used for the comparison, and the Type property reads its value
 * through that switch.
 */
#region Using Directives

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeDesc;
using System;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Immutable: all three fields are readonly and are set only in the constructor.
  /// </summary>
  internal sealed class DTLCompareMember
  {
    public DTLMembers DTLMember { get => m_DTLMember; }
    /// <summary>
    /// Computed on every read from the stored member; the value is never cached.
    /// </summary>
    public TypeClass Type { get => GetDTLMemberType(m_DTLMember); }
    public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand Operand1 { get => m_Operand1; }
    public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand Operand2 { get => m_Operand2; }

    /// <summary>
    /// Stores the arguments exactly as given, with no null or range checks.
    /// </summary>
    public DTLCompareMember(DTLMembers dtlMember,
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand operand1,
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand operand2)
    {
      this.m_DTLMember = dtlMember;
      this.m_Operand1 = operand1;
      this.m_Operand2 = operand2;
    }

    /// <summary>
    /// Year maps to Int, Month through Second map to USInt, and Nanosecond maps to UDInt. Any
    /// member not listed in the switch falls through to Byte.
    /// </summary>
    public static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetDTLMemberType(DTLMembers dtlMember)
    {
      switch (dtlMember)
      {
        case DTLMembers.Year:
          return TypeClass.Int;
        case DTLMembers.Month: case DTLMembers.Day: case DTLMembers.Hour: case DTLMembers.Minute: case DTLMembers.Second:
          return TypeClass.USInt;
        case DTLMembers.Nanosecond:
          return TypeClass.UDInt;
        default:
          return TypeClass.Byte;
      }
    }
    private readonly DTLMembers m_DTLMember;
    private readonly Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand m_Operand1;
    private readonly Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand m_Operand2;
  }
}
