/*
 * Models one network of a failsafe proxy block: its parent, number, label, nodes, compile unit and
 * instruction idents. It offers queries on instruction types, block calls and contact parameters,
 * and lookup of the failsafe node that belongs to a classic node.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IFailsafeNet
  {
    IFailsafeProxyBlock Parent { get; }

    int NetNum { get; }

    List<IFailsafeNode> Nodes { get; }

    string NetworkLabel { get; }

    Siemens.Welrator.Safety.Interface.FOM.IFCompileUnit Unit { get; }

    IFailsafeParam GetContactParam(int teilpfadNr);

    string GetNetworkLocation();

    bool ContainsInstrType(GateType instrID);

    bool ContainsBlockCall(Siemens.Welrator.Safety.Interface.FailsafeBlockType blkType);

    bool ContainsOVRelevantInstr();

    List<IInstruction> InstructionIdents { get; }

    /// <summary>
    /// HasNode only answers membership, while GetNode returns the failsafe node for that same
    /// classic node.
    /// </summary>
    bool HasNode(IClassicNode node);

    IFailsafeNode GetNode(IClassicNode node);
  }
}
