using ImplicitConverterFNode = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.ImplicitConverterFNode;
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    using System;
    using System.Linq;

    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

    /// <summary>
    ///   This class creates instances of <see cref="IFNodeInfo" />. It can create <see cref="IFNodeInfo" /> out of an <see cref="IFNode" /> or it can directly create them
    ///   out of an <see cref="IFPlainSourceBlock" />.
    /// </summary>
    internal class FNodeInfoFactory : IFNodeInfoFactory
    {
        /// <summary>
        /// Built once in the constructor by InitDecisionLogic and not replaced afterwards, so every
        /// call to CreateFNodeInfo is decided by the same rule set.
        /// </summary>
        private CreationHandler<IFNode, IFNodeInfo> m_CreationHandler;

        private readonly IDataTypeMapper m_DataTypeMapper;

        private IPlainIdentDataAccessBuilder IdentDataAccessBuilder { get; }

        /// <summary>
        ///   Creates a new instance of the <see cref="FNodeInfoFactory" /> class.
        /// </summary>
        /// <param name="identDataAccessBuilder">
        ///   A class that creates instances of <see cref="IIdentDataAccess" /> based on <see cref="IIdentWrapper" />.
        /// </param>
        /// <param name="dataTypeMapper">Creates a domain specific type out of a Elrevia type specification.</param>
        public FNodeInfoFactory(IPlainIdentDataAccessBuilder identDataAccessBuilder, IDataTypeMapper dataTypeMapper)
        {
            // Both dependencies are checked before any field is set, so a failed construction
            // leaves no partly initialised factory behind.
            if (dataTypeMapper == null)
            {
                throw new ArgumentNullException(nameof(dataTypeMapper));
            }

            if (identDataAccessBuilder == null)
            {
                throw new ArgumentNullException(nameof(identDataAccessBuilder));
            }

            m_DataTypeMapper = dataTypeMapper;
            IdentDataAccessBuilder = identDataAccessBuilder;
            // Must run after IdentDataAccessBuilder and m_DataTypeMapper are assigned, because the
            // rule lambdas read them when a node is created.
            InitDecisionLogic();
        }

        /// <summary>
        ///   Creates a <see cref="IFNodeInfo" /> object out of the properties of an <see cref="IFNode" />.
        /// </summary>
        /// <param name="fNode">The FNode whose properties are used to create the FNodeInfo.</param>
        /// <returns>
        ///   An <see cref="IFNodeInfo" /> with the specified data. The concrete type of the returned <see cref="IFNodeInfo" /> depends on the missing input and
        ///   also on its operation type.
        /// </returns>
        public IFNodeInfo CreateFNodeInfo(IFNode fNode)
        {
            IFNodeInfo createdFNodeInfo;

            // A node that matches no rule is reported by the exception below rather than by a null
            // result, so callers never receive null from this method.
            if(m_CreationHandler.TryCreateTarget(fNode, out createdFNodeInfo))
            {
                return createdFNodeInfo;
            }

            // The message includes fNode.GateType, so a null fNode reaching this line throws
            // NullReferenceException instead of FunctionalSignatureException.
            throw new FunctionalSignatureException(String.Format("Could not find appropriate NodeInfo for node {0}", fNode.GateType));
        }

        /// <summary>
        ///   Returns an <see cref="IFNodeInfo" /> object that represents a jump label.
        /// </summary>
        /// <param name="labelName">The name of the jump label.</param>
        public IFNodeInfo GetLabelFNodeInfo(string labelName)
        {
            // The label goes through the same builder as ordinary identifiers, so label node infos
            // share the data access handling of variables.
            return new LabelFNodeInfo(IdentDataAccessBuilder.GetIdentDataAccessForLabel(labelName), m_DataTypeMapper);
        }

        /// <summary>
        ///   Returns a placeholder <see cref="IFNodeInfo" /> that represents data types that are not relevant for the functional signature.
        /// </summary>
        public IFNodeInfo GetIrrelevantFNodeInfo()
        {
            // A new instance is returned on every call, so callers cannot compare two irrelevant
            // node infos by reference.
            return new IrrelevantFNodeInfo();
        }

        /// <summary>
        ///   Creates an <see cref="IFNodeInfo" /> out of an <see cref="IFPlainSourceBlock" /> that represents an input and an output converter.
        /// </summary>
        /// <param name="plainSourceBlock">The source block in which the source element associated with the input and output node info is located.</param>
        /// <param name="srcType">The type of the input argument of the converter.</param>
        /// <param name="destType">The return type of the converter.</param>
        /// <param name="inputNodeInfo">The node info object that provides information for the converters input.</param>
        /// <param name="outputNodeInfo">The node info object that provides information for the converters output.</param>
        /// <returns>
        ///   An <see cref="IFNodeInfo" /> object that represents an input and an output converter.
        /// </returns>
        public IFNodeInfo GetImplicitConverterFNode(IFPlainSourceBlock plainSourceBlock, TypeClass srcType, TypeClass destType,
                                                    IFNodeInfo inputNodeInfo, IFNodeInfo outputNodeInfo)
        {
            // The gate type passed here is fixed and does not depend on srcType or destType. Only
            // the source elements of the two node infos are used, so inputNodeInfo and
            // outputNodeInfo must not be null.
            ImplicitConverterFNode converterFNode = new ImplicitConverterFNode(plainSourceBlock, GateType.IEC_CONVERSION_REAL_TO_INT, srcType,
                                                                               destType,
                                                                               inputNodeInfo.SourceElement, outputNodeInfo.SourceElement);

            // The converter node goes through the normal rule set, so it is classified like any
            // other node with the same properties.
            return CreateFNodeInfo(converterFNode);
        }

        /// <summary>
        /// The decision logic how the <see cref="IFNodeInfo"/>s are created.
        /// </summary>
        private void InitDecisionLogic()
        {
            // Rules are registered in the order below. The rule that accepts any non-null node is
            // added last, so it acts as the fallback when no more specific rule applies.
            m_CreationHandler = new CreationHandler<IFNode, IFNodeInfo>(5);

            // Call nodes are tested first, so a call is never treated as a masked or plain node,
            // whatever its gate type.
            m_CreationHandler.AddDecisionRule(fNode => fNode.IsCall, CreateCallFNodeInfo);
            // String-to-chars output nodes are recorded under the MOVE gate type instead of their
            // own.
            m_CreationHandler.AddDecisionRule(fNode => fNode.GateType == GateType.OUT_STRING_TO_CHARS, fNode => new MaskedFNodeInfo(fNode, CreateIdentDataAccess(fNode), m_DataTypeMapper, GateType.MOVE));
            m_CreationHandler.AddDecisionRule(fNode => fNode.GateType == GateType.INP_CHARS_TO_STRING, fNode => new MaskedFNodeInfo(fNode, CreateIdentDataAccess(fNode), m_DataTypeMapper, GateType.AND));
            // An OR with exactly one input is recorded as MOVE. An OR with two or more inputs
            // falls through to the plain FNodeInfo rule.
            m_CreationHandler.AddDecisionRule(IsLogicalOperationWithOneInput, fNode => new MaskedFNodeInfo(fNode, CreateIdentDataAccess(fNode), m_DataTypeMapper, GateType.MOVE));
            // A null node matches no rule, so CreateFNodeInfo throws for it.
            m_CreationHandler.AddDecisionRule(fNode => fNode != null, fNode => new FNodeInfo(fNode, CreateIdentDataAccess(fNode), m_DataTypeMapper));
        }

        private IFNodeInfo CreateCallFNodeInfo(IFNode fNode)
        {
            // Call nodes read fNode.Ident without checking HasIdent, unlike CreateIdentDataAccess
            // below.
            IIdentDataAccess identDataAccess = GetIdentDataAccess(fNode.Ident);
            // The called instance access is only built when the connections report one. Otherwise
            // the overload without an instance ident is used.
            if(fNode.Connections.HasCalledInstanceInfo)
            {
                IIdentDataAccess calledInstanceIdent = GetIdentDataAccess(fNode.Connections.CalledInstanceInfo);
                return new FCallNodeInfo(fNode, identDataAccess, m_DataTypeMapper, calledInstanceIdent);
            }

            return new FCallNodeInfo(fNode, identDataAccess, m_DataTypeMapper);
        }

        private IIdentDataAccess GetIdentDataAccess(IIdentWrapper identWrapper)
        {
            return IdentDataAccessBuilder.GetIdentDataAccessForIdentWrapper(identWrapper);
        }

        /// <summary>
        /// Returns null for nodes without an ident, so the node info types built from this value
        /// must accept a null data access.
        /// </summary>
        private IIdentDataAccess CreateIdentDataAccess(IFNode node)
        {
            if(node.HasIdent)
            {
                return IdentDataAccessBuilder.GetIdentDataAccessForIdentWrapper(node.Ident);
            }

            return null;
        }

        private bool IsLogicalOperationWithOneInput(IFNode fnode)
        {
            // Count() walks the whole input sequence. The GateType test comes first, so the inputs
            // are only enumerated for OR nodes.
            return fnode.GateType == GateType.OR && fnode.Connections.Inputs.Count() == 1;
        }
    }
}
