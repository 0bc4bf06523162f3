/*
 * Answers how many simple propagations apply to a gate with given source and destination type
 * classes. The query is made either from those three values or from a tree node, and each count
 * query has a matching boolean check.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.Implementations;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ProtectionSignature
{
    internal interface IPropagationInformationCache
    {
        int  GetSimplePropagationsCount(GateType gateType, TypeClass srcType,   TypeClass destType);
        int  GetSimplePropagationsCount(IFNode fNode);
        bool HasSimplePropagations(GateType    gateType, TypeClass srcType,     TypeClass destType);
        bool HasSimplePropagations(IFNode      fNode);
    }
}
