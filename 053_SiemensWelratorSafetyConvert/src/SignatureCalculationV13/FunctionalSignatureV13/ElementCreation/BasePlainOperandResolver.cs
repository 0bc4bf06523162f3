using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.FunctionElements;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Utilities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	/// <summary>
	/// Abstract Base class for operand resolver
	/// </summary>
	internal abstract class BasePlainOperandResolver : IOperandResolver<IFNode, IFNode>
	{
		#region Abstract Methods

		/// <summary>
		/// Resolves the single parameter.
		/// </summary>
		/// <param name="parserContext">The parser context.</param>
		/// <param name="parserHandler">The parser handler.</param>
		/// <param name="operationFe">The functional element operation.</param>
		/// <param name="param">The param.</param>
        /// <param name="operandContext">operand context</param>
		protected abstract void ResolveSingleParameter(
            IParserContext<IFNode> parserContext,
            IPlainParserHandlerActions parserHandler,
			IFunctionalElement operationFe,
			IFNode param, 
            IPlainOperandContext operandContext);

		/// <summary>
		/// Gets the block interface section.
		/// </summary>
		/// <value>
		/// The block interface section.
		/// </value>
		protected abstract BlockInterfaceSectionEnum BlockInterfaceSection { get; }

		#endregion

		#region IOperandResolver Members

		/// <summary>
		/// Resolves the specified parser context.
		/// </summary>
		/// <param name="parserContext">The parser context.</param>
		/// <param name="parserHandler">The parser handler.</param>
		/// <param name="functionalElement">The functional element.</param>
		/// <param name="operandContext">The operand context.</param>
		/// <exception cref="System.ArgumentException">Is thrown if an argument is invalid.</exception>
		public void Resolve(
            IParserContext<IFNode> parserContext,
            IParserHandlerActions parserHandler,
			IFunctionalElement functionalElement,
			IOperandContext<IFNode> operandContext)
		{
			// Plain resolvers need the parent node info and converter list, so any other context
			// type is rejected.
			var plainOperandContext = operandContext as IPlainOperandContext;
			if (plainOperandContext == null)
			{
				throw new ArgumentException("Parameter is not of needed type 'IPlainOperandContext'", "operandContext");
			}
			// Operands are resolved one by one in their given order. An empty operand list does
			// nothing.
			foreach (var operand in operandContext.Operands)
			{
                // The cast assumes every handler passed in is a plain handler, otherwise an
                // InvalidCastException is thrown here.
                ResolveSingleParameter(parserContext, (IPlainParserHandlerActions)parserHandler, functionalElement, operand, plainOperandContext);
			}
		}
		#endregion

        #region Helper functions

        /// <summary>
        /// Determines whether the type is a valid input type for an implizit converter
        /// </summary>
        /// <param name="opType">Type to check</param>
        /// <returns>true if type  BOOL or <see cref="MultiBit"/>, false otherwise.</returns>
        protected bool IsValidTypeForImplicitConverter(TypeClass opType)
        {
            // Converters are only made between BOOL and multi-bit types, so every other mismatch
            // is left as it is.
            return opType == TypeClass.TypeBool || opType == TypeClass.TypeMultiBit;
        }

        /// <summary>
        /// Finds the operand type for the connected node.
        /// </summary>
        /// <param name="baseAttrFe">The functional element of the operation</param>
        /// <param name="connectedAttrFe">The connected functional element.</param>
        /// <returns>The determined type for the connected operand</returns>
        protected TypeClass FindOperandTypeForConnectedNode(
            IAttributedFunctionalElement<IFNodeInfo> baseAttrFe,
            IAttributedFunctionalElement<IFNodeInfo> connectedAttrFe)
        {
            // The operation's source element must implement IContactTypeFindable, otherwise the
            // cast throws.
            return ((IContactTypeFindable)baseAttrFe.SourceData.SourceElement).FindOperandTypeForContactNode(connectedAttrFe.SourceData.SourceElement);
        }

        /// <summary>
        /// Creates the implicit converter.
        /// </summary>
        /// <param name="context">The current parser context</param>
        /// <param name="parserHandler">The parser handler</param>
        /// <param name="operationAttrFe">The operation fe.</param>
        /// <param name="inputAttrFe">The input fe.</param>
        /// <param name="srcType">Type of the source.</param>
        /// <param name="destType">Type of the dest.</param>
        /// <returns>The created functional element that represents a converter</returns>
        /// <exception cref="FunctionalSignatureException">Is thrown if an error in signature calculation has occured</exception>
        protected IAttributedFunctionalElement<IFNodeInfo> CreateImplicitConverter(
            IParserContext<IFNode> context,
            IPlainParserHandlerActions parserHandler,
            IAttributedFunctionalElement<IFNodeInfo> operationAttrFe,
            IAttributedFunctionalElement<IFNodeInfo> inputAttrFe,
            TypeClass srcType,
            TypeClass destType)
        {
            // The converter node is built for the current block's plain source block extension,
            // with the input as its source and the operation as its consumer.
            IFNodeInfo converterData = parserHandler.FNodeInfoFactory.GetImplicitConverterFNode(context.CurrentBlockElement.FBlock.GetFBlockExtension<IFPlainSourceBlock>(), srcType, destType, inputAttrFe.SourceData, operationAttrFe.SourceData);
            IFunctionalElement functionalElement;
            // A converter that cannot be created is an error, not a skip, because the operand's
            // type would otherwise be wrong.
            if (parserHandler.TryCreateFunctionalElement(context, converterData, out functionalElement))
            {
                return functionalElement as IAttributedFunctionalElement<IFNodeInfo>;
            }
            throw new FunctionalSignatureException(
                string.Format("A converter funtctionalelement for nodetype '{0}' could not be created", converterData.GateType));
        }

        /// <summary>
        /// Determines whether an access to a standard diagnosis member of a plain library source block has happened or not.
        /// </summary>
        /// <param name="parserHandler">The current parser handler</param>
        /// <param name="operationFe">The operation functional element.</param>
        /// <param name="blockInterfaceSectionEnum">The current block interface section.</param>
        /// <param name="fNode">The representing fnode.</param>
        /// <param name="nodeInfo">The node information.</param>
        /// <returns>False if not, true if yes</returns>
        protected bool IsAccessToStandardDiagnosisMemberOfPlainLibrarySourceBlock(
            IPlainParserHandlerActions parserHandler, 
            IFunctionalElement operationFe,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum,
            IFNode fNode, 
            IFNodeInfo nodeInfo)
        {
            // Only calls of library blocks can have standard diagnosis members, so every other
            // element type returns false.
            if (operationFe.FEType == FunctionalElementType.InvokeLib ||
                                operationFe.FEType == FunctionalElementType.InvokeLibCommBlock)
            {
                IBlockCaller blockCaller = operationFe as IBlockCaller;
                if (blockCaller != null)
                {
                    // The cast assumes the caller's ident data always supports
                    // ICallIdentDataAccess.
                    IOfflineBlockBase splibBlock = ((ICallIdentDataAccess)blockCaller.CalledBlockIdentDataAccess).CalledBlock;
                    return parserHandler.FunctionalSignatureBlFactory.GetBlockInterfaceAccessor().IsDiagnosisMember(splibBlock, blockInterfaceSectionEnum, fNode, nodeInfo);
                }
            }
            return false;
        }
        #endregion
    }
}
