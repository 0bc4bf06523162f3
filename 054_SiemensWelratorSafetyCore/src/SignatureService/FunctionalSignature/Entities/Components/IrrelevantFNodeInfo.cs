/*
 * Placeholder node info that stands for no real node: there is no source element, identifier,
 * routable output or connection, both data types are undefined and the common type is 0. It
 * reports the CG_IDENTLABEL gate yet IsLabel is false. Its connection view is itself, with every
 * list empty.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Identifier;
using Siemens.Welrator.Lang.Identifier.Annotation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal sealed class IrrelevantFNodeInfo : IFNodeInfo, ISourceElement, ISourceElementConnections<IFNode>
    {
        //Inherited from: ISourceElement
        public IDictionary<IFNode, IFunctionalElement> ParameterTargets => new Dictionary<IFNode, IFunctionalElement>();

        /// <summary>
        /// Null, matching HasRoutableOutput being false.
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
        public TypeClass SrcType => TypeClass.TC_UNDEFINED;
        public TypeClass DestType => TypeClass.TC_UNDEFINED;
        /// <summary>
        /// Fixed at 0 instead of being asked of a data type mapper, as this class holds none.
        /// </summary>
        public uint CommonSrcType => 0;
        //Inherited from: IConnectableFNode
        public bool IsNegated => false;
        public bool EnoIsEnabled => false;

        //Inherited from: IAntecessorFNode
        public bool IsCall => false;
        public bool IsUserCall => false;
        public bool IsLibraryCall => false;

        //Inherited from: IParameterFNode
        public bool IsContact => true;
        /// <summary>
        /// IsContact is true while this is false, so the node counts as a contact without being an
        /// input contact.
        /// </summary>
        public bool IsInputContact => false;
        public bool IsTab => false;
        public bool IsTabOperand => false;
        public bool IsCoil => false;
        public bool IsMacro => false;
        public bool IsLabel => false;
        public bool IsJump => false;

        //Inherited from: IIdentFNode
        public bool HasIdent => false;
        /// <summary>
        /// Null together with HasIdent false, so identifier-based checks such as label detection
        /// find nothing here.
        /// </summary>
        public IIdentDataAccess IdentDataAccess => null;

        //Inherited from: ICallNodeSourceElement
        public string CalleeName => string.Empty;
        public IOfflineBlockBase  CalledBlock => null;

        //Inherited from: IMacroNodeSourceElement
        public string MacroIdentifier => string.Empty;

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
        /// All three connection lists are empty sequences, so a walk over this node's neighbours
        /// ends here; ParameterTargets above likewise returns a new empty dictionary on each read,
        /// so targets added through it are not kept.
        /// </summary>
        public IEnumerable<IFNode> InOuts => Enumerable.Empty<IFNode>();
    }
}
