/*
 * Declares what a compiler needs to create temporary constants, labels, local idents and
 * references, and exposes the ident manager and internal feature set. Constants come from
 * CreateTempConstant overloads that take a value as ulong, string, double, object or init info,
 * together with a type class. Locals and references are requested with a software type or type
 * class, a local stack storage type and, for references, an int uid. Idents are registered through
 * the two add methods and released through the two free methods, and each free method is given the
 * last plus statement.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.PLInternal;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  public interface ICompilerTempIdentProvider
  {
    IIdentManager IdentManager { get; }
    IInternalFeatureSet InternalFeatureSet { get; }
    bool UseVirtualNatives { get; set; }

    IConstant CreateTempConstantNullAny();
    IConstant CreateTempConstantNullPointer();
    IConstant CreateTempConstant(ulong constantValue, TypeClass constantType, bool isTypeSpecified = false);
    /// <summary>
    /// A call with only a ulong and a type class binds to this overload rather than the one above,
    /// because C# prefers the candidate that needs no default argument. The overload above is
    /// reached only when isTypeSpecified is passed explicitly.
    /// </summary>
    IConstant CreateTempConstant(ulong constantValue, TypeClass constantType);
    IConstant CreateTempConstant(string constantValueStr, TypeClass constantType, bool isTypeSpecified = false);
    IConstant CreateTempConstant(object constantValue, TypeClass constantType, bool isTypeSpecified = false);
    IConstant CreateTempConstant(double constantValue, TypeClass constantType, bool isTypeSpecified = false);
    IConstant CreateTempConstant(IInitInfo initInfo);
    IConstant CreateTempConstant(IInitInfo constantInitInfo, string constantDisplayString, bool isTypeSpecified);
    ILabel CreateTempLabel();
    INativeIdent GetNativeIdent(TypeClass ot);
    IIdent GetTempLocal(ISplSwType softwareType, uint bitSize, LocalStackStorageType lStackStorageType, bool createRealLStackIdent);
    /// <summary>
    /// Only softwareType is required. Omitted arguments give Automatic storage, a null member and
    /// canUseShortString false.
    /// </summary>
    IIdent GetTempLocal(ISplSwType softwareType, LocalStackStorageType lStackStorageType = LocalStackStorageType.Automatic, IMember member = null, bool canUseShortString = false);
    /// <summary>
    /// The CA1720 suppression stops code analysis from flagging the word "string" in this method
    /// name and in GetTempWStringIdent below.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "There is not a better name than this name")]
    IIdent GetTempStringIdent(uint elementNumber, LocalStackStorageType lStackStorageType = LocalStackStorageType.Automatic, IMember navigatorItem = null);
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "There is not a better name than this name")]
    IIdent GetTempWStringIdent(uint elementNumber, LocalStackStorageType lStackStorageType = LocalStackStorageType.Automatic, IMember navigatorItem = null);
    IIdent GetTempIdent(TypeClass optype);
    IReference GetTempRef(int uid, TypeClass optype);
    IReference GetTempReferenceIdentForIdent(int uid, IIdent ident);
    IReference GetTempRef(int uid, ISplSwType softwareType, bool canUseShortString = false);
    IReference GetTempRef(int uid, TypeClass optype, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea paramArea, int bitSize);
    IReference GetNativeRef(int uid, TypeClass ot);
    /// <summary>
    /// Callers that leave out number pass -1.
    /// </summary>
    IReference GetTempPtrRef(int uid, OperandScope scope, int number = -1);
    void AddIdentToBeFreed(IIdent ident);
    void AddLoopIdentToBeFreed(IIdent ident);
    void FreeUsedNatives(IPlusStatement lastStatement);
    void FreeUsedLoopNatives(IPlusStatement lastStatement);
  }
}
