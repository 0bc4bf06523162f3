/*
 * Node info for a label that exists only as an identifier, with no diagram node behind it. It
 * requires a non-null identifier access, reports IsLabel, the CG_IDENTLABEL gate and TC_SPECIAL
 * source and destination types, and asks the data type mapper for the common type of TC_SPECIAL.
 * There is no source element, routable output or connection; its connection view is itself with
 * empty lists.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Identifier;
using Siemens.Welrator.Lang.Identifier.Annotation;
using Siemens.Welrator.Lang.Identifier.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal sealed class LabelFNodeInfo : IFNodeInfo, ISourceElement, ISourceElementConnections<IFNode>
    {
        /// <summary>
        /// Used only by CommonSrcType; the constructor does not check it, so a null mapper fails
        /// when that property is first read.
        /// </summary>
        private readonly IDataTypeMapper m_DataTypeMapper;

        //Inherited from: ISourceElement
        public IDictionary<IFNode, IFunctionalElement> ParameterTargets => new Dictionary<IFNode, IFunctionalElement>();

        /// <summary>
        /// Null, matching HasRoutableOutput being false; ParameterTargets above returns a new empty
        /// dictionary on each read, so additions are not kept.
        /// </summary>
        public IFNode RoutableOutput => null;
        //Inherited from: ISourceElement
        public bool HasRoutableOutput => false;
        public bool HasPotentialRoutableOutput => false;
        //Inherited from: IParameterFNodeParameterTarget
        public IFNode SourceElement => null;
        //Inherited from: IGraphicalFNode
        public GateType GateType => GateType.CG_IDENTLABEL;
        //Inherited from: IDataTypedFNode
        public TypeClass SrcType => TypeClass.TC_SPECIAL;
        public TypeClass DestType => TypeClass.TC_SPECIAL;
        /// <summary>
        /// Looked up afresh on each read, always for the fixed TC_SPECIAL type.
        /// </summary>
        public uint CommonSrcType => m_DataTypeMapper.GetCommonDataTypeIdentifier(SrcType);

        //Inherited from: IConnectableFNode
        public bool IsNegated => false;
        public bool EnoIsEnabled => false;

        //Inherited from: IAntecessorFNode
        public bool IsCall => false;
        public bool IsUserCall => false;
        public bool IsLibraryCall => false;

        //Inherited from: IParameterFNode
        public bool IsContact => false;
        public bool IsInputContact => false;
        public bool IsTab => false;
        public bool IsTabOperand => false;
        public bool IsCoil => false;
        public bool IsMacro => false;
        /// <summary>
        /// Unlike FNodeInfo.IsLabel, this does not consult gate or operand type; it is true for
        /// every instance.
        /// </summary>
        public bool IsLabel => true;
        public bool IsJump => false;

        //Inherited from: IIdentFNode
        public bool HasIdent => IdentDataAccess != null;

        /// <summary>
        /// Non-null for every instance because the constructor rejects null, so HasIdent is always
        /// true here.
        /// </summary>
        public IIdentDataAccess IdentDataAccess { get; }

        //Inherited from: IMacroNodeSourceElement
        public string MacroIdentifier => string.Empty;

        //Inherited from: ICallNodeSourceElement
        public string CalleeName => string.Empty;
        public IOfflineBlockBase  CalledBlock => null;

        //Inherited from: ILibraryRevisionedCallNodeSourceElement
        public bool CallHasEn => false;
        public bool CallHasInstanceDataBlock => false;
        public IIdentDataAccess InstanceDataBlockIdentDataAccess => null;
        public bool CallHasMultiInstance => false;

        //Inherited from: IParameterFNode
        public ISourceElementConnections<IFNode> Connections => this;
        //Inherited from: ISourceElementConnections<IFNode>
        public IEnumerable<IFNode> Inputs => Enumerable.Empty<IFNode>();
        public IEnumerable<IFNode> Outputs => Enumerable.Empty<IFNode>();
        /// <summary>
        /// Inputs, outputs and in-outs are all empty, so nothing connects to a label through this
        /// view.
        /// </summary>
        public IEnumerable<IFNode> InOuts => Enumerable.Empty<IFNode>();

        public LabelFNodeInfo(IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper)
        {
            // Throws ArgumentNullException when no identifier access is given; the mapper is
            // stored without a check.
            IdentDataAccess = identDataAccess ?? throw new System.ArgumentNullException(nameof(identDataAccess));
            m_DataTypeMapper = dataTypeMapper;
        }
    }
}
