#region namespaces and assembly references
// System
using System;
using System.Linq;
// Safety
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
#endregion

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Class that implements the <see cref="IFNodeInfoFactory"/> interface.
    /// Factory for creating instances of <see cref="IFNodeInfo"/> objects.
    /// </summary>
    internal class FNodeInfoFactory : IFNodeInfoFactory
    {
        #region auxiliary types

        private readonly IDataTypeMapper m_DataTypeMapper;
        private CreationHandler<IFNode, IFNodeInfo> m_CreationHandler;

        private IPlainIdentDataAccessBuilder IdentDataAccessBuilder { get; }

        #endregion

        #region construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="FNodeInfoFactory"/> class.
        /// </summary>
        /// <param name="identDataAccessBuilder">Builder for getting IIdentDataAccess objects for identWrapper or IIdentWrapper things like tags or ...</param>
        /// <param name="dataTypeMapper"> Provides mappings of data to the data types.</param>
        public FNodeInfoFactory(IPlainIdentDataAccessBuilder identDataAccessBuilder, IDataTypeMapper dataTypeMapper)
        {
            // Both dependencies are checked before any field is set, so a failed construction
            // never leaves a half-built factory with a decision table built over a null builder.
            if (dataTypeMapper == null)
                throw new ArgumentNullException("dataTypeMapper");
            if (identDataAccessBuilder == null)
                throw new ArgumentNullException("identDataAccessBuilder");

            m_DataTypeMapper = dataTypeMapper;
            IdentDataAccessBuilder = identDataAccessBuilder;
            // Must run after the fields are assigned, because the rule delegates capture
            // m_DataTypeMapper and IdentDataAccessBuilder when they later run.
            InitDecisionLogic();
        }
        #endregion

        #region interface IFNodeInfoFactory

        /// <summary>
        /// Creates instances of <see cref="IFNodeInfo"/> objects for the passed f-node.
        /// </summary>
        /// <returns>
        /// Instance of an <see cref="IFNodeInfo"/> object for the passed f-node.
        /// </returns>
        /// <param name="fNode">The f-node to analyze.</param>
        public IFNodeInfo CreateFNodeInfo(IFNode fNode)
        {
            IFNodeInfo result;
            // The rules are tried in the order they were added in InitDecisionLogic, so the first
            // matching predicate decides which info type is built.
            if( m_CreationHandler.TryCreateTarget(fNode, out result))
                return result;
            // Only reached when no rule matched; since the last rule accepts any non-null node, in
            // practice this means a null node, which also makes the GateType access in the message
            // throw a NullReferenceException first.
            throw new FunctionalSignatureException(string.Format("Could not find appropriate NodeInfo for node {0}", fNode.GateType));
        }

        /// <summary>
        /// Get an <see cref="IFNodeInfo"/> object for the passed f-node.
        /// </summary>
        /// <returns>Instance of an <see cref="IFNodeInfo"/> object for a label in the EN path of a call.</returns>
        /// <param name="labelName">name of the label in the EN path of a call.</param>
        public IFNodeInfo GetLabelFNodeInfo(string labelName)
        {
            return new LabelFNodeInfo(IdentDataAccessBuilder.GetIdentDataAccessForLabel(labelName), m_DataTypeMapper);
        }

        /// <summary>
        /// Gets an <see cref="IFNodeInfo"/> object for a f-node that is of <see cref="GateType.Irrelevant"/>.
        /// </summary>
        /// <returns>Instance of an <see cref="IFNodeInfo"/> object for an irrelevant f-node.</returns>
        public IFNodeInfo GetIrrelevantFNodeInfo()
        {
            return new IrrelevantFNodeInfo();
        }

        /// <summary>
        /// Gets an <see cref="IFNodeInfo"/> object for an fnode that converts a type to another. NO CAST IS MEANT, A TYPE CONVERTER CALL is meant.
        /// </summary>
        /// <returns>Instance of an <see cref="IFNodeInfo"/> object for an implicit converter f-node.</returns>
        /// <param name="plainSourceBlock">The source plc block in which the converter is called.</param>
        /// <param name="srcType">The type that gets converted to another type.</param>
        /// <param name="destType">The destination type the srcType gets converted to.</param>
        /// <param name="inputNodeInfo">The f-node info object for the input parameter that gets converted.</param>
        /// <param name="outputNodeInfo">The f-node info object for the output parameter that is the result of the type convertion.</param>
        public IFNodeInfo GetImplicitConverterFNode( IFPlainSourceBlock plainSourceBlock, TypeClass srcType, TypeClass destType, IFNodeInfo inputNodeInfo, IFNodeInfo outputNodeInfo)
        {
            // The converter node is routed through the normal rule table rather than built
            // directly, so it gets whatever info type its gate type selects.
            return CreateFNodeInfo(new ImplicitConverterFNode(plainSourceBlock, GateType.ImplicitConversion, srcType, destType, inputNodeInfo.SourceElement, outputNodeInfo.SourceElement));
        }

        /// <summary>
        /// Gets an <see cref="IFNodeInfo"/> masked destination data type f-node.
        /// </summary>
        /// <returns>Instance of an <see cref="IFNodeInfo"/> object for a masked f-node.</returns>
        /// <param name="fNode">The original f-node to get the identDataAccess for.</param>
        /// <param name="srcType">The src type.</param>
        /// <param name="destType">The destination type.</param>
        /// <param name="value">The value that is destined to.</param>
        public IFNodeInfo GetMaskedDestinationDataTypeFNode(IFNode fNode, TypeClass srcType, TypeClass destType, string value)
        {
            // The constant ident is built from srcType, not destType, so the value string must be
            // valid text for the source type.
            return new MaskedFNodeInfo(fNode, CreateConstantIdentDataAccess(srcType, value), m_DataTypeMapper, srcType, destType);
        }

        #endregion

        #region auxiliary methods

        private void InitDecisionLogic()
        {
            // The argument 5 matches the five rules added below.
            m_CreationHandler = new CreationHandler<IFNode, IFNodeInfo>(5);
            // call?
            m_CreationHandler.AddDecisionRule(
                fNode => fNode.IsCall,
                CreateCallFNodeInfo);
            //  convert?
            m_CreationHandler.AddDecisionRule(
                fNode => fNode.GateType == GateType.Conv,
                fNode => new MaskedFNodeInfo(fNode, CreateIdentDataAccess(fNode), m_DataTypeMapper, GateType.Convert));
            // A cast from bool is recorded with gate type Cast, unlike Conv nodes, which are
            // recorded as Convert.
            m_CreationHandler.AddDecisionRule(
                fNode => fNode.GateType == GateType.CastFromBool,
                fNode => new MaskedFNodeInfo(fNode, CreateIdentDataAccess(fNode), m_DataTypeMapper, GateType.Cast));
            // if f-Node is a log op with a single input the f-Node is converted to a Convert-F-Node due to the missing difference between them
            m_CreationHandler.AddDecisionRule(
                IsLogicalOperationWithOneInput,
                fNode => new MaskedFNodeInfo(fNode, CreateIdentDataAccess(fNode), m_DataTypeMapper, GateType.Convert));
            // default creation:
            m_CreationHandler.AddDecisionRule(
                fNode => fNode != null,
                fNode => new FNodeInfo(fNode, CreateIdentDataAccess(fNode), m_DataTypeMapper));
        }

        private IFNodeInfo CreateCallFNodeInfo(IFNode fNode)
        {
            // Unlike CreateIdentDataAccess, this does not check HasIdent, so call nodes are
            // expected to always carry an ident.
            IIdentDataAccess callIdentDataAccess = GetIdentDataAccess(fNode.Ident);
            if (fNode.Connections.HasCalledInstanceInfo)
            {
                // The instance ident is only added when the call has instance info; without it the
                // call info is built with the shorter constructor.
                IIdentDataAccess instanceIdentDataAccess = GetIdentDataAccess(fNode.Connections.CalledInstanceInfo);
                return new FCallNodeInfo(fNode, callIdentDataAccess, m_DataTypeMapper, instanceIdentDataAccess);
            }
            return new FCallNodeInfo(fNode, callIdentDataAccess, m_DataTypeMapper);
        }

        private IIdentDataAccess GetIdentDataAccess(IIdentWrapper identWrapper)
        {
            return IdentDataAccessBuilder.GetIdentDataAccessForIdentWrapper(identWrapper);
        }

        private IIdentDataAccess CreateIdentDataAccess(IFNode node)
        {
            // Nodes without an ident get a null data access, so the info types built from this
            // must accept null.
            if (node.HasIdent)
                return IdentDataAccessBuilder.GetIdentDataAccessForIdentWrapper(node.Ident);
            return null;
        }

        private IIdentDataAccess CreateConstantIdentDataAccess(TypeClass operandType, string operandValue)
        {
            return IdentDataAccessBuilder.GetIdentDataAccessForSpecialLibMembersParameter(operandType, operandValue);
        }

        private bool IsLogicalOperationWithOneInput(IFNode fnode)
        {
            // Count() enumerates the inputs on every check; the rule applies only when there is
            // exactly one input, with zero or several inputs falling through to the default rule.
            return fnode.GateType == GateType.LogicOperation && fnode.Connections.Inputs.Count() == 1;
        }
        #endregion
    }
}
