/*
 * Resolves the contact parameters of an operation that refer to block output variables by
 * connecting the operation's functional element with the element that stands for the variable.
 * Accesses to standard diagnosis members of a plain library source block are routed to an
 * irrelevant-node element instead. When the operation's operand type differs from the variable's
 * type and both types allow implicit conversion, a converter element is placed between them. The
 * overridden section property selects the Output interface section.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class PlainOutputResolver : BasePlainOperandResolver
    {
        protected override BlockInterfaceSectionEnum BlockInterfaceSection => BlockInterfaceSectionEnum.Output;

        protected override void ResolveSingleParameter(IParserContext<IFNode> parserContext, IPlainParserHandlerActions parserHandler, IFunctionalElement operationFe, IFNode param, IPlainOperandContext operandContext)
        {
            // Non-contact parameters are ignored, and a variable without elements is ignored
            // below.
            if (!param.IsContact)
            {
                return;
            }
            if (parserContext.VariablesScope.TryGetVariableElement(param, out var variable))
            {
                if (!variable.HasElement)
                {
                    return;
                }
                // Each branch makes two links. It links the operation with the connected element
                // over the parameter node, and it links the connected element with the operation
                // over the operation's source node. The cast assumes operationFe is an
                // AttributedBaseFunctionalElement.
                if (IsAccessToStandardDiagnosisMemberOfPlainLibrarySourceBlock(parserHandler, operationFe, BlockInterfaceSection, variable.Name, operandContext.ParentNodeInfo))
                {
                    IFunctionalElement connectedFeIrrelevant = parserHandler.CreateFeForIrrelevantNode(parserContext);
                    parserHandler.AddChildElementToBlock(parserContext, connectedFeIrrelevant);
                    parserHandler.LinkParameterTargets(operationFe, param, connectedFeIrrelevant);
                    parserHandler.LinkParameterTargets(connectedFeIrrelevant, ((AttributedBaseFunctionalElement<IFNodeInfo>)operationFe).SourceData.SourceElement, operationFe);
                }
                else
                {
                    // When a converter is inserted, it becomes the connected element and the
                    // variable is recorded in CreatedLocalConverters. The variable's elements are
                    // added to the block only when no converter was inserted and they were not
                    // added before.
                    if (InsertOutputConverterIfNeeded(parserContext, parserHandler, operationFe, variable, out var connectedFe))
                    {
                        operandContext.CreatedLocalConverters.Add(variable);
                    }
                    else if (!variable.IsAdded)
                    {
                        parserHandler.AddChildElementToBlock(parserContext, variable.Elements);
                    }
                    parserHandler.LinkParameterTargets(operationFe, param, connectedFe);
                    parserHandler.LinkParameterTargets(connectedFe, ((AttributedBaseFunctionalElement<IFNodeInfo>)operationFe).SourceData.SourceElement, operationFe);
                }
                return;
            }
            // Reached only when the scope holds no variable for a contact parameter.
            throw new FunctionalSignatureException($"The requested output variable '{param.GateType}' was not found");
        }

        private bool InsertOutputConverterIfNeeded(IParserContext<IFNode> context, IPlainParserHandlerActions parserHandler, IFunctionalElement operationFe, Variable<IFNode> variable, out IFunctionalElement connectedFe)
        {
            IFunctionalElement variableFe2 = variable.Element;
            // Defaults to the variable's element, so a false result still leaves the caller an
            // element to link.
            connectedFe = variable.Element;
            if (!(operationFe is IAttributedFunctionalElement<IFNodeInfo> operationNode) || !(variableFe2 is IAttributedFunctionalElement<IFNodeInfo> variableFe) || !variableFe.SourceData.IsContact)
            {
                return false;
            }

            TypeClass operationType = FindOperandTypeForConnectedNode(operationNode, variableFe);
            TypeClass variableType = variableFe.SourceData.SourceElement.SrcType;
            if (operationType != variableType && IsValidTypeForImplicitConverter(operationType) && IsValidTypeForImplicitConverter(variableType))
            {
                IAttributedFunctionalElement<IFNodeInfo> fe = CreateImplicitConverter(context, parserHandler, variableFe, operationNode, operationType, variableType);
                // Index 0 puts the converter first among the variable's elements. The converter is
                // then linked between the operation and the variable's own element.
                variable.AddElement(fe, 0);
                parserHandler.LinkParameterTargets(fe, operationNode.SourceData.SourceElement, operationFe);
                parserHandler.LinkParameterTargets(variableFe2, operationNode.SourceData.SourceElement, fe);
                connectedFe = fe;
                return true;
            }
            return false;
        }
    }
}
