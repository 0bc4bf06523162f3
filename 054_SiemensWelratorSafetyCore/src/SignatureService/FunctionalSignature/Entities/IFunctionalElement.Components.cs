/*
 * Declares the per-element source views used when building functional elements from diagram nodes
 * and from coded instructions. IFNodeInfo joins ISourceElement data to connections between IFNode
 * objects, while IFInstructionInfo and IFParameterInfo use IInterfaceParameter connections through
 * IFCodedSourceElement. The factories create these views from nodes, instructions and parameters,
 * and also produce infos for labels, irrelevant elements, implicit type converters and masked
 * destination types. Small owner interfaces expose system blocks and F-module usage.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.ReleaseCompanion.SignatureBase;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface.FOM.FFlowMatrixModules;
    using Siemens.Welrator.Safety.Interface.Base.FOM;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;

    namespace Components
    {
        internal interface IFNodeInfo : ISourceElement, ISourceElementConnections<IFNode>
        {
            IFNode RoutableOutput { get; }

            bool HasRoutableOutput { get; }

            IFNode SourceElement { get; }
        }

        internal interface IFNodeInfoFactory
        {
            IFNodeInfo CreateFNodeInfo(IFNode fNode);

            IFNodeInfo GetLabelFNodeInfo(string labelName);

            /// <summary>
            /// Label and irrelevant infos take no IFNode argument, unlike CreateFNodeInfo.
            /// </summary>
            IFNodeInfo GetIrrelevantFNodeInfo();

            IFNodeInfo GetImplicitConverterFNode(IFPlainSourceBlock plainSourceBlock, TypeClass srcType, TypeClass destType, IFNodeInfo inputNodeInfo, IFNodeInfo outputNodeInfo);

            /// <summary>
            /// Unlike the converter method, this works on a raw IFNode plus the operand value text
            /// rather than on existing node infos.
            /// </summary>
            IFNodeInfo GetMaskedDestinationDataTypeFNode(IFNode fNode, TypeClass srcType, TypeClass destType, string operandValue);
        }

        internal interface IFInstructionInfo : IFCodedSourceElement, ISourceElement, ISourceElementConnections<IInterfaceParameter>
        {
            bool HasInputParamterWithIdent { get; }

            bool HasOutputParamterWithIdent { get; }

            bool IsInOutOutputConverter { get; }
        }


        internal interface IFInstructionInfoFactory
        {
            IFInstructionInfo CreateFInstructionInfo(IInstruction instruction);
            IFInstructionInfo CreateLabelInstructionInfo(string labelName);

            /// <summary>
            /// asInput is passed in by the caller, so the same IInterfaceParameter can be wrapped
            /// as an input or not.
            /// </summary>
            IFParameterInfo CreateFParameterInfo(IInterfaceParameter parameter, bool asInput);
        }

        internal interface IFParameterInfo : IFCodedSourceElement, ISourceElement, ISourceElementConnections<IInterfaceParameter>
        {
            /// <summary>
            /// Narrows the source element to the interface parameter, whereas
            /// IFNodeInfo.SourceElement is the IFNode itself.
            /// </summary>
            IInterfaceParameter SourceElement { get; }

            bool IsDefaultParameter { get; }
        }

        internal interface IMaskedSourceElement
        {
            GateType UnderlyingGateType { get; }
        }
    }

    internal interface ISystemBlocksOwner
    {
        IContainerFunctionalElement SystemBlocksHandler { get; }
    }

    internal interface IIOModuleUsage
    {
        bool UsesFModule { get; }

        IEnumerable<IFModule> UsedFModules { get; }
    }
}
