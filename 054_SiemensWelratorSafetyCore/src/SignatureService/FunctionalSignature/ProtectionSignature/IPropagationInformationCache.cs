/*
 * Declares lookups of simple-propagation information, keyed either by gate type with source and
 * destination type class or directly by an IFNode; each key form has a count query and a yes-or-no
 * query.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
    internal interface IPropagationInformationCache
    {
        int GetSimplePropagationsCount(GateType gateType, TypeClass srcType, TypeClass destType);
        int GetSimplePropagationsCount(IFNode fNode);
        bool HasSimplePropagations(GateType gateType, TypeClass srcType, TypeClass destType);
        bool HasSimplePropagations(IFNode fNode);
    }
}
