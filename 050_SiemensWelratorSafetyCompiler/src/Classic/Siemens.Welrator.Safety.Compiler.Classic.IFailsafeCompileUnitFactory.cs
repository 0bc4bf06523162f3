/*
 * Declares how compile units are built and emitted for failsafe code blocks. A unit is selected or
 * inserted at an index, or appended with a network label and comment. Statements and operands are
 * then added to it, and WriteCompileUnit finally writes it out. Statement adders take a runtime
 * group, an operator, and identifiers paired with uid numbers plus a network number. Other members
 * create identifiers and create or update instance data blocks. NetId and Dispose are plain
 * members of the contract.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using System;
using System.Collections.Generic;
namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IFailsafeCompileUnitFactory
  {
    /// <summary>
    /// Set-only, so callers can pass the multi-instance item name in but cannot read it back
    /// through this interface.
    /// </summary>
    string NameOfMultiinstanceItem { set; }
    /// <summary>
    /// Of the two GetCompileUnit overloads, this one takes a block and an index and reports the
    /// outcome as a bool. The parameterless one returns the unit itself.
    /// </summary>
    bool GetCompileUnit(IFCodeBlock block, int index);
    IFCompileUnit GetCompileUnit();
    void InsertCompileUnit(IOfflineBlockBase block, int index, string networkLabel);
    /// <summary>
    /// Unlike the void overload above, this one takes a programming language and returns a bool the
    /// caller can check.
    /// </summary>
    bool InsertCompileUnit(IOfflineBlockBase block, int index, string networkLabel, ProgrammingLanguage lang);
    void AppendCompileUnit(IOfflineBlockBase block, string networkLabel, string comment);
    void AppendCompileUnit(IOfflineBlockBase block, string networkLabel, string comment, ProgrammingLanguage lang);
    void WriteCompileUnit(bool getDebugInfo, bool removeNops);
    void ChangeLanguage(ProgrammingLanguage lang);
    void AddStatement(IFailsafeRuntimegroup alg, AwlOperator op, IIdent ident1, int uid1, IIdent ident2, int uid2, int netNum);
    IAwlStatement AddStatement();
    /// <summary>
    /// When omitted, netNum defaults to 0 and privateSel and node default to null, so short calls
    /// pass exactly those values to the implementation.
    /// </summary>
    void AddOperands(IAwlStatement statement, IFailsafeRuntimegroup alg, AwlOperator op, IReference ident1, int uid1, IReference ident2, int uid2, int netNum = 0, string privateSel = null, IFailsafeNode node = null);
    void AddCommunicationCopySequence(IFailsafeNode node, int idbNr, IMember item, IFailsafeParam parameter, bool formaPar2IdbPar, bool highComponent);
    void AddStatement(IFailsafeRuntimegroup group, IFailsafeCompileMakroInstruction instruction, int makroIndex, List<IIdent> inParams, List<IIdent> outParams, List<IIdent> outParamsHigh, List<IIdent> opParams, out IIdent lastTParam);
    void AddStatement(IFailsafeCompileMakroInstruction instruction, IFailsafeNode node, IFailsafeRuntimegroup group, IHwcnInfo globalHwcnInfo, int teilpfadNr, int teilpfadInput, int genericIndex, out bool hasLabel);
    /// <summary>
    /// The uid out value belongs to the returned ident, in the same ident/uid pairing that
    /// AddStatement and AddOperands take as arguments.
    /// </summary>
    IIdent CreateIdent(AwlOperator op, int parIndex, Type t, int blkNr, string[] name, IOfflineBlockBase core, out int uid);
    /// <summary>
    /// This overload also receives a standard instance block (stdIdb), and the next one omits it.
    /// Both take updateAlways, the hardware info and a syntax check.
    /// </summary>
    IFInstanceDataBlock CreateOrUpdateIdb(IFailsafeNode node, IFailsafeRuntimegroup alg, IFolder blockParent, string idbName, IFCodeBlock fb, IFBlock stdIdb, bool updateAlways, IHwcnInfo globalHwcnInfo, ISyntaxCheck syntaxCheck);
    IFInstanceDataBlock CreateOrUpdateIdb(IFailsafeNode node, IFailsafeRuntimegroup alg, IFolder blockParent, string idbName, IFCodeBlock fb, bool updateAlways, IHwcnInfo globalHwcnInfo, ISyntaxCheck syntaxCheck);
    int NetId { get; }
    /// <summary>
    /// Dispose is a plain member here, not IDisposable, so a using statement will not call it; it
    /// has to be called explicitly.
    /// </summary>
    void Dispose();
  }
}
