/*
 * Models one node of a failsafe network, linking its classic node to its net and proxy block. It
 * exposes the node's parameters by kind (op, in, out, in-out) and lookups of the called block and
 * instance DB, both plain and coded.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IFailsafeNode
  {
    IFailsafeProxyBlock Block { get; }

    IClassicNode Node { get; }

    IFailsafeNet Net { get; }

    TypeClass SrcType { get; }

    /// <summary>
    /// This call and the coded one below both report the multi-instance flag through isMultiInst.
    /// The coded variant also takes a progress state.
    /// </summary>
    IFBlock GetCalledBlock(out bool isMultiInst);

    IFBlock GetCalledBlockCoded(IDomainServiceProcessState progressbar, out bool isMultiInst);

    IFDataBlock GetIDB();

    /// <summary>
    /// Follows the Try pattern: the bool tells whether an instance DB ident was found, and idBlock
    /// carries it out.
    /// </summary>
    bool TryGetIdbIdent(out IDBBlock idBlock);

    IFDataBlock GetIDBCoded();

    IIdent GetContactParam(int index);

    int CountInputs();

    F_Param GetOpParam(int index);

    IInstruction InstructionIdent { get; }

    IFailsafeParam GetActPar2FormParName(string parName);

    bool IsCallOperation();

    IFailsafeCompileMakro GetMakro();

    List<F_Param> OpParams { get; }

    List<F_Param> InParams { get; }

    List<F_Param> OutParams { get; }

    List<F_Param> InOutParams { get; }

    bool ConnectFollows { get; }

    string ClassicPbkCrc { get; set; }

    /// <summary>
    /// Set-only, so a value can be given but not read back through this interface.
    /// </summary>
    int TeilpfadNumberInput { set; }
  }
}
