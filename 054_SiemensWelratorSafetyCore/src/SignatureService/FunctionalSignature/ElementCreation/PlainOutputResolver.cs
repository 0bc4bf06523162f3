namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
  using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

  /// <summary>
  /// Resolves an output parameter in a plain call (fully qualified or parameter assignment).
  /// </summary>
  /// <seealso cref="BasePlainOperandResolver" />
  internal class PlainOutputResolver : BasePlainOperandResolver
  {
    protected override BlockInterfaceSectionEnum BlockInterfaceSection => BlockInterfaceSectionEnum.Output;

    /// <summary>
    /// Resolve an output parameter operand in the parser context.
    /// </summary>
    protected override void ResolveSingleParameter(
      IParserContext<IFNode> parserContext,
      IPlainParserHandlerActions parserHandler,
      IFunctionalElement operationFe,
      IFNode param,
      IPlainOperandContext operandContext)
    {
      // Only contact operands are resolved; any other output operand is skipped without an error.
      if (param.IsContact)
      {
        if (parserContext.VariablesScope.TryGetVariableElement(param, out var variable))
        {
          // A variable without an element produces no link at all.
          if (variable.HasElement)
          {
            IFunctionalElement outputFe;

            if (IsAccessToStandardDiagnosisMemberOfLibrarySourceBlock(parserHandler, operationFe, BlockInterfaceSection, variable.Name, operandContext.ParentNodeInfo))
            {
              outputFe = parserHandler.CreateFeForIrrelevantNode(parserContext);
              parserHandler.AddChildElementToBlock(parserContext, outputFe);
            }
            else if (this.InsertOutputConverterIfNeeded(parserContext, parserHandler, operationFe, variable, out outputFe))
            {
              // Records the variable whose element chain received a converter, so the caller can
              // tell that local converters were created for this operand context.
              operandContext.CreatedLocalConverters.Add(variable);
            }
            else if (!variable.IsAdded)
            {
              parserHandler.AddChildElementToBlock(parserContext, variable.Elements);
            }

            // Link output with operationFe
            parserHandler.LinkParameterTargets(operationFe, param, outputFe);

            // Link actual operation feIn block interface to actual operation fe (if there is one)
            parserHandler.LinkParameterTargets(outputFe, ((AttributedBaseFunctionalElement<IFNodeInfo>)operationFe).SourceData.SourceElement, operationFe);
          }
        }
        else
        {
          throw new FunctionalSignatureException(string.Format("The requested output variable '{0}' was not found", param.GateType));
        }
      }
    }

    /// <summary>
    /// In case the implicit implicit conversion is faked by this operation, build it as separate FE.
    /// </summary>
    private bool InsertOutputConverterIfNeeded(IParserContext<IFNode> context, IPlainParserHandlerActions parserHandler, IFunctionalElement operationFe, Variable<IFNode> variable, out IFunctionalElement connectedFe)
    {
      // connectedFe defaults to the variable's own element, so on the false return the caller
      // links to that element.
      var outputFe = connectedFe = variable.Element;
      var outputSource = operationFe as IAttributedFunctionalElement<IFNodeInfo>;

      // no output or no source => early exit
      if (outputSource != null)
      {
        var destination = outputFe as IAttributedFunctionalElement<IFNodeInfo>;
        if (destination != null && destination.SourceData.IsContact)
        { // destination.SourceData.SourceElement => may also be Enable FE
          //// multiple targets for same output not supported
          var destType = FindOperandTypeForConnectedNode(outputSource, destination);
          var srcType = destination.SourceData.SourceElement.SrcType;
          if (destType != srcType && IsValidTypeForImplicitConverter(destType) && IsValidTypeForImplicitConverter(srcType))
          {
            // Source and destination types are passed in reverse order compared with the input
            // side, because data flows from the operation into the variable.
            var converterFe = this.CreateImplicitConverter(context, parserHandler, destination, outputSource, destType, srcType);
            // Inserts the converter at index 0 of the variable's elements, so it comes before the
            // output element.
            variable.AddElement(converterFe, 0);

            parserHandler.LinkParameterTargets(converterFe, outputSource.SourceData.SourceElement, operationFe);
            // Forms the chain operation, then converter, then output element; the converter is
            // handed back as the element to link.
            parserHandler.LinkParameterTargets(outputFe, outputSource.SourceData.SourceElement, converterFe);
            connectedFe = converterFe;
            return true;
          }
        }
      }

      return false;
    }
  }
}
