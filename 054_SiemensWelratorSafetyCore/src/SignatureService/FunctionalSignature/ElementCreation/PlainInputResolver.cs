namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
  using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

  /// <summary>
  /// Resolves an input parameter in a plain call (fully qualified or parameter assignment).
  /// </summary>
  /// <seealso cref="BasePlainOperandResolver" />
  internal class PlainInputResolver : BasePlainOperandResolver
  {
    protected override BlockInterfaceSectionEnum BlockInterfaceSection => BlockInterfaceSectionEnum.Input;

    /// <summary>
    /// Looks up the parameter's variable in the current scope; an unknown parameter aborts the
    /// calculation with an exception rather than leaving the operation unlinked.
    /// </summary>
    protected override void ResolveSingleParameter(IParserContext<IFNode> parserContext, IPlainParserHandlerActions parserHandler, IFunctionalElement operationFe, IFNode inputParam, IPlainOperandContext operandContext)
    {
      if (parserContext.VariablesScope.TryGetVariableElement(inputParam, out var inputVariable))
      {
        IFunctionalElement inputFe;

        // Now that we have the input contact, we must create possible converters in front of the operation.
        if (IsAccessToStandardDiagnosisMemberOfLibrarySourceBlock(parserHandler, operationFe, BlockInterfaceSection, inputVariable.Name, operandContext.ParentNodeInfo))
        {
          // Access to a standard diagnosis member of a library source block is replaced by a
          // placeholder element, so no converter or variable element is added for it.
          inputFe = parserHandler.CreateFeForIrrelevantNode(parserContext);
          parserHandler.AddChildElementToBlock(parserContext, inputFe);
        }
        else
        {
          // Runs before the variable's elements are added, because a special library member swaps
          // the variable's element for a type-mapped one that must be the element added below.
          var specialLibMember = this.CheckForSpecialLibBlockMembers(parserContext, parserHandler, operationFe, inputParam, operandContext, inputVariable, out inputFe);

          // Adds the variable's elements only once; a variable already used by an earlier operand
          // is linked again but not added a second time.
          if (!inputVariable.IsAdded) // is new
          {
            parserHandler.AddChildElementToBlock(parserContext, inputVariable.Elements);
          }

          // A special library member already carries its destination type in the masked node, so
          // no implicit converter is inserted for it.
          if (!specialLibMember)
          {
            inputFe = this.InsertInputConverterIfNeeded(parserContext, parserHandler, operationFe, inputVariable.Element);
          }
        }

        // The operation is linked to whichever element feeds it: the placeholder, the mapped
        // element, the converter or the plain variable element.
        parserHandler.LinkParameterTargets(operationFe, inputParam, inputFe);
      }
      else
      {
        throw new FunctionalSignatureCalculationException(string.Format("The requested input variable '{0}' was not found", inputParam.GateType));
      }
    }

    private bool CheckForSpecialLibBlockMembers(
      IParserContext<IFNode> parserContext, 
      IPlainParserHandlerActions parserHandler, 
      IFunctionalElement operationFe, 
      IFNode inputParam, 
      IPlainOperandContext operandContext, 
      Variable<IFNode> varInput,
      out IFunctionalElement inputFe)
    {
      inputFe = varInput.Element;

      // Applies only to calls of library communication blocks that evtalin special member of
      // their source block; in every other case inputFe stays the variable's own element.
      if (operationFe.FEType == FunctionalElementType.InvokeLibCommBlock
        && IsAccessToSpecialMemberOfLibrarySourceBlock(parserHandler, operationFe, BlockInterfaceSection, varInput.Name, operandContext.ParentNodeInfo))
      {
        var commandFe = operationFe as IAttributedFunctionalElement<IFNodeInfo>;
        var ioFe = varInput.Element as IAttributedFunctionalElement<IFNodeInfo>;

        var destType = FindOperandTypeForConnectedNode(commandFe, ioFe);

        var specialParamValue = this.GetSpecialParamValue(inputParam);

        // The destination type is passed as both source and destination type, so the masked node
        // has no type difference left to convert.
        var maskedFNodeInfo = parserHandler.FNodeInfoFactory.GetMaskedDestinationDataTypeFNode(inputParam, destType, destType, specialParamValue);

        inputFe = this.CreateDestinationTypeMappedFunctionalElement(parserContext, parserHandler, maskedFNodeInfo);
        varInput.ExchangeElement(varInput.Element, inputFe);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns the constant value for a constant operand, the variable name for any other operand
    /// with an ident, and an empty string when there is no ident.
    /// </summary>
    private string GetSpecialParamValue(IFNode inputParam)
    {
      if (inputParam.HasIdent)
      {
        if (inputParam.Ident is Interface.Common.Idents.IConstantWrapper)
        {
          // val range is checked non relevant in parser for command method char -> LIntVal is ok
          return ((Interface.Common.Idents.IConstantWrapper)inputParam.Ident).ConstantValue.LIntVal.ToString();
        }
        else
        {
          return inputParam.Ident.VariableName;
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// In case the implicit implicit conversion is faked by this operation, build it as separate FE.
    /// </summary>
    private IFunctionalElement InsertInputConverterIfNeeded(IParserContext<IFNode> context, IPlainParserHandlerActions parserHandler, IFunctionalElement operationFe, IFunctionalElement inputFe)
    {
      // A converter needs typed source and destination data; if either side is not an attributed
      // element, or the source is not a contact, the input element is returned unchanged.
      var inputDestination = operationFe as IAttributedFunctionalElement<IFNodeInfo>;
      if (inputDestination != null)
      {
        var source = inputFe as IAttributedFunctionalElement<IFNodeInfo>;
        if (source != null && source.SourceData.IsContact)
        {
          var destType = FindOperandTypeForConnectedNode(inputDestination, source);
          var srcType = source.SourceData.SourceElement.DestType; //// ConvertFENext destType is not exactly part of (!) the srcType itself -> strip MemberAccess
          // A converter is inserted only when the two types differ and both are allowed for
          // implicit conversion; otherwise the operation is linked directly to the input.
          if (destType != srcType && IsValidTypeForImplicitConverter(destType) && IsValidTypeForImplicitConverter(srcType))
          {
            var converterFe = this.CreateImplicitConverter(context, parserHandler, inputDestination, source, srcType, destType);
            parserHandler.AddChildElementToBlock(context, converterFe);
            // The chain becomes input, then converter, then operation, and the converter is
            // returned so the caller links the operation to it.
            parserHandler.LinkParameterTargets(converterFe, source.SourceData.SourceElement, inputFe);
            return converterFe;
          }
        }
      }

      return inputFe;
    }
  }
}
