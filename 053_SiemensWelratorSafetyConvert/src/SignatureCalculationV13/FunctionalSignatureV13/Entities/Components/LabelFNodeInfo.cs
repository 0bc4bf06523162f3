/*
 * Describes a jump label that has no FNode behind it: SourceElement is null, and the only inputs
 * are the label's ident and a type mapper. IsLabel is answered with a constant and not derived
 * from gate and type as in FNodeInfo. The constructor rejects a null ident, and IdentDataAccess
 * cannot change afterwards, so every instance has an ident.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    /// <summary>
    /// The node info of a jump label: its ident is the label, its type the special type class.
    /// </summary>
    internal sealed class LabelFNodeInfo : IFNodeInfo
    {
        private readonly IDataTypeMapper m_DataTypeMapper;

        /// <summary>
        /// A new empty dictionary is returned on each read, so anything added through it is lost.
        /// </summary>
        public IDictionary<IFNode, IFunctionalElement> ParameterTargets => new Dictionary<IFNode, IFunctionalElement>();
        public IFNode RoutableOutput => null;
        public bool HasRoutableOutput => false;
        public bool HasPotentialRoutableOutput => false;
        public IFNode SourceElement => null;
        public GateType GateType => GateType.CG_IDENTLABEL;
        public TypeClass SrcType => TypeClass.TC_SPECIAL;
        public TypeClass DestType => TypeClass.TC_SPECIAL;
        /// <summary>
        /// The mapper is used only here, on each read. It is called with the single-argument
        /// overload for TC_SPECIAL, while FNodeInfo passes an extra true flag.
        /// </summary>
        public uint CommonSrcType => m_DataTypeMapper.GetCommonDataTypeIdentifier(SrcType);
        public bool IsNegated => false;
        public bool IsOverflowGate => false;
        public bool IsCall => false;
        public bool IsUserCall => false;
        public bool IsLibraryCall => false;
        public bool IsContact => false;
        /// <summary>
        /// Fixed to true, with none of the gate-type and operand-type checks that FNodeInfo
        /// applies.
        /// </summary>
        public bool IsLabel => true;
        public bool IsInputContact => false;
        public bool IsTab => false;
        public bool IsTabOperand => false;
        public bool IsCoil => false;
        public bool IsMacro => false;
        public bool IsJump => false;
        /// <summary>
        /// Always true, because the constructor refuses a null ident and the property is set only
        /// there.
        /// </summary>
        public bool HasIdent => IdentDataAccess != null;
        public IIdentDataAccess IdentDataAccess { get; }
        public string MacroIdentifier => string.Empty;
        public IFBlock CalledBlock => null;
        public bool CallHasEn => false;
        public bool CallHasInstanceDataBlock => false;
        public IIdentDataAccess InstanceDataBlockIdentDataAccess => null;
        public bool CallHasMultiInstance => false;
        public ISourceElementConnections<IFNode> Connections => this;
        public IEnumerable<IFNode> Inputs => Enumerable.Empty<IFNode>();
        public IEnumerable<IFNode> Outputs => Enumerable.Empty<IFNode>();
        public IEnumerable<IFNode> InOuts => Enumerable.Empty<IFNode>();

        public LabelFNodeInfo(IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper)
        {
            IdentDataAccess = identDataAccess ?? throw new System.ArgumentNullException(nameof(identDataAccess));
            m_DataTypeMapper = dataTypeMapper;
        }
    }
}
