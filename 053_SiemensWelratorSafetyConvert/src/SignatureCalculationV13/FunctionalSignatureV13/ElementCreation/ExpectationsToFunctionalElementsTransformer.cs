/*
 * Walks a code template with the visitor pattern and builds a tree of functional elements under a
 * given parent. The tree holds one ordered group for the block, containers for logic groups, and
 * operation elements that each hold an operator element followed by operand elements. Transform
 * has to be the entry point, because it resets the shared identifier context and points it at the
 * current block before the walk begins. The context is widened for each logic group and narrowed
 * again afterwards. Operands are parsed with the operator type remembered from the last visited
 * operator. Every Visit method returns true, so the return value carries no result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Interface;
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class ExpectationsToFunctionalElementsTransformer : IExpectationVistor<IContainerFunctionalElement, bool>, IExpectationsToFunctionalElementsTransformer
    {
        private readonly IFunctionalElementFactory m_FeFactory;

        private readonly IIdentifierAccessor m_IdentifierAccessor;

        private readonly IParameterExpressionParser m_ExpressionParser;

        private readonly IParameterResolver m_ParameterResolver;

        private readonly IIdentifierContextUpdate m_IdentifierContext;

        private readonly IContainerFunctionalElementCreator m_ContainerFunctionalElementCreator;

        /// <summary>
        /// Set by Visit(Operator) and read by Visit(Operand). It holds whichever operator was
        /// visited last, so operands must be visited after their own operator.
        /// </summary>
        private OperatorType m_CurrentOperatorType;

        /// <summary>
        /// Read once in the constructor from the developer setting, so a later change to the
        /// setting does not affect an existing instance.
        /// </summary>
        private bool GenerateDebugInfo { get; }

        public ExpectationsToFunctionalElementsTransformer(IFunctionalElementFactory feFactory, IdentifierAccessor identifierAccessor, IParameterExpressionParser parameterExpressionParser, IParameterResolver parameterResolver, IFailsafeDevSetting failsafeDevSetting, IIdentifierContextUpdate identifierContext, IContainerFunctionalElementCreator containerFunctionalElementCreator)
        {
            if (feFactory == null)
            {
                throw new ArgumentNullException("feFactory");
            }
            if (identifierAccessor == null)
            {
                throw new ArgumentNullException("identifierAccessor");
            }
            if (parameterExpressionParser == null)
            {
                throw new ArgumentNullException("parameterExpressionParser");
            }
            if (parameterResolver == null)
            {
                throw new ArgumentNullException("parameterResolver");
            }
            if (containerFunctionalElementCreator == null)
            {
                throw new ArgumentNullException("containerFunctionalElementCreator");
            }
            m_FeFactory = feFactory;
            m_ExpressionParser = parameterExpressionParser;
            m_ParameterResolver = parameterResolver;
            m_IdentifierContext = identifierContext;
            m_ContainerFunctionalElementCreator = containerFunctionalElementCreator;
            m_IdentifierAccessor = identifierAccessor;
            GenerateDebugInfo = failsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SignCalcGenerateDebugOutput);
        }

        public bool Transform(IContainerFunctionalElement parentElement, CodeTemplate codeTemplate, IBlockInfoAccessor blockInfoAccessor)
        {
            // Resetting first discards context left by an earlier call, including a call that
            // ended in an exception before a group's ResetFrom ran.
            m_IdentifierContext.Reset();
            m_IdentifierContext.UpdateBlock(blockInfoAccessor);

            codeTemplate.Accept(this, parentElement);
            return true;
        }

        public bool Visit(CodeTemplate element, IContainerFunctionalElement parentElement)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (parentElement == null)
            {
                throw new ArgumentNullException("parentElement");
            }

            // The block's root group is order-relevant and is named after the block that Transform
            // set in the context.
            IContainerFunctionalElement root = m_FeFactory.GetGroupFunctionalElement(parentElement, isOrderRelevant: true, m_IdentifierContext.CurrentBlock.GetName());
            parentElement.AddChildElement(root);

            foreach (LogicGroup group in element.Groups)
            {
                group.Accept(this, root);
            }
            return true;
        }

        public bool Visit(LogicGroup element, IContainerFunctionalElement parentElement)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (parentElement == null)
            {
                throw new ArgumentNullException("parentElement");
            }

            // A group with no Operation at any depth is skipped entirely. No container is created
            // and the identifier context is not touched, so empty groups never appear in the tree.
            if (!ContainsOperation(element.Children))
            {
                return true;
            }

            // For GroupFEType.no this is parentElement itself, so the group's children attach one
            // level up.
            IContainerFunctionalElement parentFe = m_ContainerFunctionalElementCreator.GetContainerFunctionalElement(element.GroupFEType, m_FeFactory, element.Name, parentElement);
            // UpdateWith and ResetFrom bracket the children, so identifiers added for this group
            // apply only inside it.
            m_IdentifierContext.UpdateWith(element);

            foreach (GroupChild child in element.Children)
            {
                child.Accept(this, parentFe);
            }
            m_IdentifierContext.ResetFrom(element);

            return true;
        }

        public bool Visit(Operation element, IContainerFunctionalElement parentElement)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (parentElement == null)
            {
                throw new ArgumentNullException("parentElement");
            }

            // The operation element is attached before its children are visited, so the operator
            // and then the operands become its children in visiting order.
            IContainerFunctionalElement operationFe = m_FeFactory.GetOperationFunctionalElement(parentElement, "Operation");
            parentElement.AddChildElement(operationFe);

            // The operator goes first because it sets m_CurrentOperatorType, and the operand
            // parsing below depends on that value.
            element.Operator.Accept(this, operationFe);
            foreach (Operand operand in element.Operands)
            {
                operand.Accept(this, operationFe);
            }
            return true;
        }

        public bool Visit(Operator element, IContainerFunctionalElement parentElement)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (parentElement == null)
            {
                throw new ArgumentNullException("parentElement");
            }

            // The operator's identifier and the name of its type together form the description
            // stored on the operator element.
            uint identifierForOperator = m_IdentifierAccessor.GetIdentifierForOperator(element.Type);
            Entities.Components.IOperatorDescriptionData operatorDescription = m_FeFactory.GetOperatorDescriptionData(identifierForOperator, element.Type.ToString());
            IFunctionalElement operatorFe = m_FeFactory.GetOperatorFunctionalElement(parentElement, "Operator", operatorDescription);
            parentElement.AddChildElement(operatorFe);

            // store operand type for next operand
            m_CurrentOperatorType = element.Type;

            return true;
        }

        public bool Visit(Operand element, IContainerFunctionalElement parentElement)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (parentElement == null)
            {
                throw new ArgumentNullException("parentElement");
            }

            // If parsing fails, the operand is dropped without notice. No element is added and
            // true is still returned.
            if (m_ExpressionParser.Parse(element.Value, element.Parameter, m_CurrentOperatorType, out var operandInf))
            {
                List<uint> instanceIdentifierList = new List<uint>();
                // Identifiers are collected in the order of the parsed instances, and each one is
                // resolved against the current identifier context.
                for (int index = 0; index < operandInf.Instances.Count; index++)
                {
                    OperandExpressionInfo instanceInfo = operandInf.Instances[index];
                    instanceIdentifierList.Add(m_IdentifierAccessor.GetIdentifierForInstance(instanceInfo, m_IdentifierContext));
                }
                string parameter = operandInf.Parameter.Value;
                // Only a parameter that has parameters is passed to the parameter resolver.
                // Otherwise its parsed value is used as it is.
                if (operandInf.Parameter.HasParameters)
                {
                    parameter = ResolveParameter(parameter, operandInf.Parameter.Parameters, m_IdentifierContext);
                }
                var operandDescription = m_FeFactory.GetOperandDescriptionData(instanceIdentifierList, parameter, GenerateDebugString(operandInf.Instances, parameter));
                var operandFe = m_FeFactory.GetOperandFunctionalElement(parentElement, "Operand", operandDescription);
                parentElement.AddChildElement(operandFe);
            }
            return true;
        }

        private string GenerateDebugString(IEnumerable<OperandExpressionInfo> instances, string fieldName)
        {
            // Example: instances whose debug names are A and B with the field X give A.B.X, and an
            // empty field gives A.B. Without the debug setting the result is string.Empty and the
            // accessor is never called.
            if (GenerateDebugInfo)
            {
                StringBuilder stringBuilder = new StringBuilder();
                IEnumerable<string> instanceNames = instances.Select((OperandExpressionInfo t) => m_IdentifierAccessor.GetDebugInfoFor(t, m_IdentifierContext));
                stringBuilder.Append(string.Join(".", instanceNames));
                if (!string.IsNullOrEmpty(fieldName))
                {
                    stringBuilder.Append(".");
                    stringBuilder.Append(fieldName);
                }
                return stringBuilder.ToString();
            }
            return string.Empty;
        }

        private string ResolveParameter(string fieldName, List<Parameter> parameters, IIdentifierContext context)
        {
            return m_ParameterResolver.Resolve(fieldName, parameters, context);
        }

        private bool ContainsOperation(List<GroupChild> children)
        {
            if (!children.Any())
            {
                return false;
            }
            foreach (GroupChild child in children)
            {
                if (child is Operation)
                {
                    return true;
                }
                // Any child that is not an Operation is cast to LogicGroup. The search therefore
                // recurses through nested groups and returns at the first Operation found at any
                // depth.
                LogicGroup logicGroup = (LogicGroup)child;
                if (ContainsOperation(logicGroup.Children))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
