/*
 * Turns classic nodes into F nodes of a network: HasRepresentation gives a bool for each classic
 * node, and CreateFNode converts one with a path number and a cover cache. TryCreateKhpFNode
 * builds a node from a block reference and reports through its bool result, with the node as an
 * out value.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories {
  internal interface IKopFupNodeFactory {
    IFNode CreateFNode(IClassicNode classicNode, IFNet fNet, int pathNumber, ICoverCache coverCache);
    bool TryCreateKhpFNode(IFNet fNet, IFBlockReference blockReference, CrossRefLocation identXRefLocation, out IFNode fNode);
    bool HasRepresentation(IClassicNode classicNode);
  }
}
