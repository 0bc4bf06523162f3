/*
 * Gathers the ident lookups and ident factories that the debug unit supplier needs. It resolves an
 * ident from a reference id and gives access to the debug block ident cache and the ident manager.
 * It also creates native registers, simple accesses and accumulators.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
  /// <summary>
  /// To break circular component dependencies we use this facade to create identifier.
  /// </summary>
  interface IIdentCacheFacade
  {
    IIdent GetDebugIdentFromRefId(int refId);
    IDebugBlockIdentCache GetDebugBlockIdentCache();
    IIdentManager GetIdentManager();
    /// <summary>
    /// The two CreateNativeRegister overloads differ only in how the register is named, one by
    /// RegisterName and one by RegisterMask, and each takes the operand type.
    /// </summary>
    INativeRegister CreateNativeRegister(RegisterName registerName, TypeClass operandType);
    INativeRegister CreateNativeRegister(RegisterMask registerMask, TypeClass operandType);
    /// <summary>
    /// byteNr and bitNr are ushort, so a byte number above 65535 cannot be passed.
    /// </summary>
    ISimpleAccess CreateSimpleAccess(OperandRange range, OperandWidth width, TypeClass type, ushort byteNr, ushort bitNr);
    INativeIdent CreateACCU(int number);
  }
}
