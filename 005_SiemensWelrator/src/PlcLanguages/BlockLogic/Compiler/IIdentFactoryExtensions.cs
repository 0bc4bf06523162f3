namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  /// <summary>
  /// Ident helpers for the compiler, covering REF_TO parents, temporary member access and parameter
  /// area natives.
  /// </summary>
  public interface IIdentFactoryExtensions
  {
    // Gets the ident to first ref to.
    IIdent GetIdentToFirstREF_TO(ISimaticStorage simStorIdent);

    // Gets the temp parent ident.
    IIdent GetTempParentIdent(ISimaticStorage simStorIdent);

    // Determines whether the specified interface access is a fc para access.
    bool IsFCParaAccess(IInterfaceAccess interfaceAccess);

    // Determines whether the specified interface access is a fb para stat access.
    bool IsFBParaStatAccess(IInterfaceAccess interfaceAccess);

    // Gets the type of the temp member access.
    ISimaticStorage GetTempMemberAccess(ISimaticStorage simStorIdent, string memberName, int[] indexArray);

    // Creates a native variable based on a parameter section area.
    INativeIdent CreateNativeIdentFromParameterArea(ParameterArea parameterArea);
  }
}
