/*
 * Declares a proxy around a failsafe code block that drives that block's compilation. The steps
 * are reading block code for a runtime group, compiling its interface and code, importing image
 * blocks, creating instance DBs and creating the failsafe block. Most of these steps take a
 * progress state and return a bool. The proxy also keeps the block's networks, labels and coded
 * counterpart. It offers registration, lookup of networks by label or number, recursion checks and
 * cleanup.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IFailsafeProxyBlock
  {
    IFCodeBlock Block { get; }

    IFCodeBlock BlockWithoutShadow { get; }

    IFailsafeRuntimegroup Group { get; }

    IFailsafeProgram Program { get; }

    IFailsafeInternProgram ProgramIntern { get; }

    List<IFailsafeNet> Nets { get; }

    int MaxTeilpfadNr { get; }

    bool IsProgramBlock { get; set; }

    int LabelCounter { get; set; }

    IFBlock CodedBlock { get; }

    int CodedFBNr { get; }

    /// <summary>
    /// Set-only flag that can be given but not read back through this interface.
    /// </summary>
    bool HasSpecialAccess { set; }

    IFailsafeIdentManager IdentManager { get; }

    void Register();

    void Unregister();

    void RegisterAll();

    void UnregisterAll();

    bool IsIdbUsed(string name);

    int GetLabelCounter();

    IFailsafeParam GetCodedParam2StdParam(string stdName);

    void AddParam2Coded(string name, TypeClass type);

    string GetCodedLabel(string userLabel);

    bool ReadBlockCode(IFailsafeRuntimegroup alg, bool mainSafety);

    void AddCalledBlock(IFailsafeRuntimegroup alg, IInstruction instrucIdent, IIdent blockIdent, IIdent idbIdent, FNode node);

    void AddUsedDb(IFailsafeRuntimegroup alg, IIdent idbIdent);

    bool IsOvUsedInNextNet(IFailsafeNet net);

    IFailsafeNet GetNetworkByLabel(string csLabel);

    IFailsafeNet GetNetworkByNetnum(int num);

    bool ContainsJumpInstruction();

    IFailsafeNet GetFirstNetworkWithJumpInstruction();

    bool CreateFailsafeBlock(IDomainServiceProcessState progressbar);

    /// <summary>
    /// Takes the runtime group together with a uint reserve value from the parent and a progress
    /// state, and returns a bool result.
    /// </summary>
    bool CompileBlockInterface(IFailsafeRuntimegroup rtg, uint lddReserveParent, IDomainServiceProcessState progressbar);

    bool CompileBlockCode(IDomainServiceProcessState progressbar);

    bool ImportImageBlocks(IDomainServiceProcessState progressbar);

    bool CreateIdbs(IDomainServiceProcessState progressbar);

    IFBlock GetCalledCoded(IFCodeBlock stdBlk);

    void DeleteCodedBlock();

    IEnumerable<IIdent> InstructionIdents { get; }

    void UnregisterCoded();

    void ReleaseShadowBlocks();

    /// <summary>
    /// Like the compile unit factory, Dispose is a plain member and must be called explicitly.
    /// </summary>
    void Dispose();

    /// <summary>
    /// The bool result comes with a name handed out through the out parameter.
    /// </summary>
    bool CheckRekursivCall(IFailsafeProxyBlock block, out string name);

    int GetNetworkNrOfCalledBlock(IFBlock calledBlock, IFDataBlock idb);

    IEnumerable<IUdt> GetUsedUdts();
  }
}
