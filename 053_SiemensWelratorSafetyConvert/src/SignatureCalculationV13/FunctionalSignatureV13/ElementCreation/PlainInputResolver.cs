using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.FunctionElements;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Utilities;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	/// <summary>
	/// Plain input resolver.
	/// </summary>
	internal class PlainInputResolver : BasePlainOperandResolver
	{
		#region properties

		/// <summary>
		/// Gets the block interface section.
		/// </summary>
		/// <value>
		/// The block interface section.
		/// </value>
		protected override BlockInterfaceSectionEnum BlockInterfaceSection { get { return BlockInterfaceSectionEnum.Input; } }

		#endregion

		#region Methods

		/// <summary>
		/// Resolves the single parameter.
		/// </summary>
		/// <param name="parserContext">The parser context.</param>
		/// <param name="parserHandler">The parser handler.</param>
		/// <param name="operationFe">The operation fe.</param>
		/// <param name="inputParam">The input param.</param>
        /// <param name="operandContext">The operand context</param>
		/// <exception cref="FunctionalSignatureCalculationException">
		/// Is thrown if  the variableName for the node could not been determined
		/// </exception>
		protected override void ResolveSingleParameter(
			IParserContext<IFNode> parserContext,
			IPlainParserHandlerActions parserHandler,
			IFunctionalElement operationFe, 
			IFNode inputParam,
            IPlainOperandContext operandContext)
		{
			Variable<IFNode> variable;
			// Every input must already be registered, so its source node has to be parsed before
			// the consuming operation.
			if (parserContext.VariablesScope.TryGetVariableElement(inputParam, out variable))
			{
                IFunctionalElement input;

                // The variable name is the node checked against the library block's diagnosis
                // members.
                if (this.IsAccessToStandardDiagnosisMemberOfPlainLibrarySourceBlock(parserHandler, operationFe, this.BlockInterfaceSection, variable.Name, operandContext.ParentNodeInfo))
                {
                    // access to standard diagnosis member of plain library source block => create psav
                    input = parserHandler.CreateFeForIrrelevantNode(parserContext);
                    // The diagnosis member is swapped for an element made for an irrelevant node,
                    // so the real member is never linked into the operation.
                    parserHandler.AddChildElementToBlock(parserContext, input);
                }
                else
                {
					// The variable's elements are added once, on first use, so an input shared by
					// several operations is not added to the block twice.
					if (!variable.IsAdded)
					{
						parserHandler.AddChildElementToBlock(parserContext, variable.Elements);
					}
                    // Converter insertion runs after the input's elements are added, so the
                    // converter follows its source in the block.
                    input = InsertInputConverterIfNeeded(parserContext, parserHandler, operationFe, variable.Element);
                }

                parserHandler.LinkParameterTargets(operationFe, inputParam, input);
			}
			else
			{
				// A missing input variable aborts the whole calculation with the node's gate type
				// in the message.
				throw new FunctionalSignatureCalculationException(
					string.Format("The requested input variable '{0}' was not found", inputParam.GateType));
			}
		}

        /// <summary>
        /// Insert an implicit converter if needed
        /// </summary>
        /// <param name="context">The current construction context</param>
        /// <param name="parserHandler">The current parserHandler</param>
        /// <param name="operationFe">The current operation functional element</param>
        /// <param name="inputFe">The functional element to insert the implicit converter for.</param>
        /// <returns>An implicit converter if one is needed, otherwise the input element beeing passed</returns>
        private IFunctionalElement InsertInputConverterIfNeeded(
            IParserContext<IFNode> context, 
            IPlainParserHandlerActions parserHandler,
            IFunctionalElement operationFe,
            IFunctionalElement inputFe)
        {
            IAttributedFunctionalElement<IFNodeInfo> operationAttrFe = operationFe as IAttributedFunctionalElement<IFNodeInfo>;
            if (operationAttrFe != null)
            {
                IAttributedFunctionalElement<IFNodeInfo> input = inputFe as IAttributedFunctionalElement<IFNodeInfo>;
                if (input != null)
                {
                    // Only contact inputs are checked, and other inputs are linked unchanged.
                    if (input.SourceData.IsContact)
                    {
                        TypeClass opType = FindOperandTypeForConnectedNode(operationAttrFe, input);
                        TypeClass contactType = input.SourceData.SourceElement.DestType;
                        // A converter is needed only when the types differ and both are BOOL or
                        // multi-bit. For example, a BOOL contact feeding a multi-bit operand gets
                        // a BOOL to multi-bit converter.
                        if (opType != contactType
                            && IsValidTypeForImplicitConverter(opType)
                            && IsValidTypeForImplicitConverter(contactType))
                        {
                            IAttributedFunctionalElement<IFNodeInfo> converterFe = CreateImplicitConverter(context, parserHandler, operationAttrFe, input, contactType, opType);
                            parserHandler.AddChildElementToBlock(context, converterFe);
                            // The converter takes the contact as input and the operation is then
                            // linked to the converter, not the contact.
                            parserHandler.LinkParameterTargets(converterFe, input.SourceData.SourceElement, inputFe);
                            return converterFe;
                        }
                    }
                }
            }
            return inputFe;
        }

        #endregion
    }
}
