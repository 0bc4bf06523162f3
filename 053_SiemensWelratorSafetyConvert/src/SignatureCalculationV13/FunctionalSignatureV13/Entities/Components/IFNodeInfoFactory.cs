/*
 * Produces IFNodeInfo objects in four ways: from a real IFNode, for a named label, for an
 * irrelevant node, and for an implicit type converter. The converter is placed between an input
 * node and an output node of a plain source block, with source and destination type classes.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IFNodeInfoFactory
    {
        IFNodeInfo CreateFNodeInfo(IFNode fNode);

        IFNodeInfo GetLabelFNodeInfo(string labelName);

        IFNodeInfo GetIrrelevantFNodeInfo();

        IFNodeInfo GetImplicitConverterFNode(IFPlainSourceBlock plainSourceBlock, TypeClass srcType, TypeClass destType, IFNodeInfo inputNodeInfo, IFNodeInfo outputNodeInfo);
    }
}
