/*
 * Walks a CodeTemplate as a visitor and builds a matching tree of functional elements. The
 * template becomes a group named after the current block, each LogicGroup that holds an operation
 * becomes a container, and each Operation becomes an operation element with one operator child
 * followed by operand children. Transform resets the identifier context and loads the block's
 * context elements before the walk, and each LogicGroup sets and resets its own context around its
 * children. The operator visit stores its type in shared state that the following operand visits
 * read when parsing their expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.CycleComputation.ExecutionList;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.InterfaceTypes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Type name describes the transformation from the expectation structure 
    /// to a functional element structure.
    /// </summary>
    internal class ExpectationsToFunctionalElementsTransformer : IExpectationVistor<IContainerFunctionalElement, bool>, IExpectationsToFunctionalElementsTransformer
    {
        #region constructor

        /// <summary>
        /// Creates an instance of an ExpectationsToFunctionalElementsTransformer.
        /// </summary>
        public ExpectationsToFunctionalElementsTransformer(IFunctionalElementFactory feFactory, IdentifierAccessorFacade identifierAccessor
                                                           , IParameterExpressionParser parameterExpressionParser, IParameterResolver parameterResolver
                                                           , IFailsafeDevSetting failsafeDevSetting, IIdentifierContextUpdate identifierContext
                                                           , IContainerFunctionalElementCreator containerFunctionalElementCreator
                                                           , IDataTypeMapper dataTypeMapper)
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

            this.m_FeFactory = feFactory;
            this.m_ExpressionParser = parameterExpressionParser;
            this.m_ParameterResolver = parameterResolver;
            this.m_IdentifierContext = identifierContext;
            this.m_ContainerFunctionalElementCreator = containerFunctionalElementCreator;
            this.m_DataTypeMapper = dataTypeMapper;
            this.m_IdentifierAccessor = identifierAccessor;

            // The developer setting is read once here, so changing it later does not affect an
            // existing transformer.
            GenerateDebugInfo = failsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.EnableDebugInfoInSignature);
        }
        #endregion constructor

        #region properties

        /// <summary>
        /// Whether or not the translation process should add debug information to the resulting elements or not.
        /// </summary>
        private bool GenerateDebugInfo { get; }

        #endregion properties

        #region public methods

        /// <summary>
        /// Reset must come before SetBlock so that context left by an earlier template does not mix
        /// with this block's elements; the result is always true.
        /// </summary>
        public bool Transform(IContainerFunctionalElement parentElement, CodeTemplate codeTemplate, IEnumerable<IContextElement> contextElements)
        {
            m_IdentifierContext.Reset();
            m_IdentifierContext.SetBlock(contextElements);
            ((IExpectationVisitable)codeTemplate).Accept(this, parentElement);
            return true;
        }

        #endregion public methods


        #region protected methods

        /// <summary>
        /// Walks through the template and commands the group factory to create the functional elements.
        /// </summary>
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

            // The group's name comes from the IBlockInfoAccessor held in the identifier context.
            var feCodeTemplate = m_FeFactory.GetGroupFunctionalElement(parentElement, true, m_IdentifierContext.GetContextObject<IBlockInfoAccessor>().GetName());
            parentElement.AddChildElement(feCodeTemplate);
            // Top-level groups are visited in list order, each under the new template group.
            foreach (var subGroup in element.Groups)
            {
                ((IExpectationVisitable) subGroup).Accept(this, feCodeTemplate);
            }
            return true;
        }

        /// <summary>
        /// Every visit returns true and Accept discards the result, so the return value never stops
        /// or alters the walk.
        /// </summary>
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

            // The idea behind checking if no operation exists in the current group is to avoid creating a huge amount of empty tags. 
            // The user didn't wanted to have a tag where no operation can be found in it.
            if (!ContainsOperation(element.Children))
            {
                return true;
            }
            
            // The creator receives the parent, the group's FE type and its name; unlike the other
            // visits, this method does not call AddChildElement itself.
            var feGroup = m_ContainerFunctionalElementCreator.GetContainerFunctionalElement(element.GroupFEType, m_FeFactory, element.Name, parentElement);
            // SetContextFromLogicGroup and ResetFrom bracket the children, so nested groups see
            // this group's context and its siblings do not.
            m_IdentifierContext.SetContextFromLogicGroup(element);
            foreach (var child in element.Children)
            {
                ((IExpectationVisitable) child).Accept(this, feGroup);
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

            // Each Operation always gets an element, even if none of its operands parses.
            var feOperation = m_FeFactory.GetOperationFunctionalElement(parentElement, "Operation");
            parentElement.AddChildElement(feOperation);
            ((IExpectationVisitable) element.Operator).Accept(this, feOperation);
            // The operator is visited before the operands because it sets m_CurrentOperatorType,
            // which Parse uses to pick the regex for each operand; reversing this would parse the
            // operands with the previous operation's operator type.
            foreach (var operand in element.Operands)
            {
                ((IExpectationVisitable) operand).Accept(this, feOperation);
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

            // Source and destination type identifiers are 0 unless the operator's type classes are
            // relevant, in which case they come from the IByteIndexedUdtMembers in the context.
            var operatorId = m_IdentifierAccessor.GetIdentifierForOperator(element.Type);
            var operatorData = m_FeFactory.GetOperatorDescriptionData(operatorId
                ,GetSourceTypeIdentifer(element)
                ,GetDestTypeIdentifer(element)
                ,element.TypeClassesAreRelevant
                ,element.MacroInterfaceIdentifier
                ,GetDebugInfo(element));

            var feOperator = m_FeFactory.GetOperatorFunctionalElement(parentElement, "Operator", operatorData);
            parentElement.AddChildElement(feOperator);
            // Stored for the operand visits of the same Operation, which follow immediately.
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

            ParameterExpressionParser.OperandInfo parsedOperandInfo;
            // An operand whose value does not match its pattern yields no element and is skipped
            // silently; the method still returns true.
            if (m_ExpressionParser.Parse(element, element.Parameter, m_CurrentOperatorType, out parsedOperandInfo))
            {
                var instanceIdentifiers = new List<uint>();
                var instanceCount = parsedOperandInfo.Instances.Count;
                // Identifiers keep the order of the dotted segments, so for "a.b.f" the list holds
                // a's identifier, then b's.
                for (var i = 0; i < instanceCount; i++)
                {
                    var instance = parsedOperandInfo.Instances[i];
                    instanceIdentifiers.Add(m_IdentifierAccessor.GetIdentifierForInstance(instance, m_IdentifierContext));
                }
                // The field name can be empty for call operands, whose pattern captures no field.
                var fieldName = parsedOperandInfo.Parameter.Value;
                // The field's placeholders are resolved here against the current context; instance
                // segments and their parameters are passed as whole objects to the identifier
                // accessor.
                if (parsedOperandInfo.Parameter.HasParameters)
                {
                    fieldName = this.ResolveParameter(fieldName, parsedOperandInfo.Parameter.Parameters, m_IdentifierContext);
                }

                // The debug string is built only when the developer setting is on; otherwise an
                // empty string is passed.
                var operandData = m_FeFactory.GetOperandDescriptionData(instanceIdentifiers, fieldName, GenerateDebugString(parsedOperandInfo.Instances,fieldName));
                var feOperand = m_FeFactory.GetOperandFunctionalElement(parentElement, "Operand", operandData);
                parentElement.AddChildElement(feOperand);
            }

            return true;
        }

        /// <summary>
        /// Joins each instance's debug text and the field with dots. Instances giving "a" and "b"
        /// with field "f" yield "a.b.f", no instances yield "f", and an empty field yields "a.b";
        /// with debug info off the result is empty.
        /// </summary>
        private string GenerateDebugString(IEnumerable<OperandExpressionInfo> instances, string fieldName)
        {
            if (GenerateDebugInfo)
            {
                var instanceStringBuilder = new StringBuilder();
                var instancePathParts =
                    instances.Select(t => m_IdentifierAccessor.GetDebugInfoFor(t, m_IdentifierContext)).ToList();
                instanceStringBuilder.Append(string.Join(".", instancePathParts));
                if (!string.IsNullOrEmpty(fieldName))
                {
                    if (instancePathParts.Any())
                    {
                        instanceStringBuilder.Append(".");
                    }
                    instanceStringBuilder.Append(fieldName);
                }

                return instanceStringBuilder.ToString();
            }
            return string.Empty;
        }

        private uint GetDestTypeIdentifer(Operator element)
        {
            return GetTypeIdentifer(element, () => m_IdentifierContext.GetContextObject<IByteIndexedUdtMembers>().TypeClassPair.ToDataType);
        }

        private uint GetSourceTypeIdentifer(Operator element)
        {
            return GetTypeIdentifer(element, () => m_IdentifierContext.GetContextObject<IByteIndexedUdtMembers>().TypeClassPair.FromDataType);
        }

        private uint GetTypeIdentifer(Operator elememt, Func<TypeClass> typeClassGet)
        {
            // When type classes are not relevant, no context lookup happens, so the identifier is
            // 0 and the context need not hold an IByteIndexedUdtMembers.
            if (!elememt.TypeClassesAreRelevant)
            {
                return 0;
            }

            // The type-class getter is called only after this check, so the delegate's context
            // lookup runs only when an IByteIndexedUdtMembers is present.
            if (!m_IdentifierContext.HasContextObject<IByteIndexedUdtMembers>())
            {
                throw new InvalidOperationException("Type classes can currently only be supported by ByteIndexedUdtMembers");
            }
          
            return m_DataTypeMapper.GetCommonDataTypeIdentifier(typeClassGet(), true);
        }

        private string GetDebugInfo(Operator element)
        {
            // Example: a PlainMove operator with relevant type classes from X to Y and macro
            // interface 5 gives "PlainMove_X_Y_5"; with neither part it gives just "PlainMove".
            var debugInfoStringBuilder = new StringBuilder();
            debugInfoStringBuilder.Append(element.Type);
            // Arguments in Visit(Operator) are evaluated left to right, so the HasContextObject
            // check in GetSourceTypeIdentifer runs before this lookup.
            if (element.TypeClassesAreRelevant)
            {
                debugInfoStringBuilder.Append(string.Format("_{0}_{1}"
                   , m_IdentifierContext.GetContextObject<IByteIndexedUdtMembers>().TypeClassPair.FromDataType
                   , m_IdentifierContext.GetContextObject<IByteIndexedUdtMembers>().TypeClassPair.ToDataType));
            }

            if (element.MacroInterfaceIdentifier != 0)
            {
                debugInfoStringBuilder.Append(string.Format("_{0}", element.MacroInterfaceIdentifier));
            }

            return debugInfoStringBuilder.ToString();
        }

        private string ResolveParameter(string fieldName, List<Parameter> parameters, IIdentifierContext context)
        {
            return m_ParameterResolver.Resolve(fieldName, parameters, context);
        }

        private bool ContainsOperation(List<GroupChild> children)
        {
            // An empty group counts as having no operation, so a group made only of empty
            // subgroups produces no element at all.
            if (!children.Any())
            {
                return false;
            }

            foreach (var child in children)
            {
                if (child is Operation)
                {
                    return true;
                }

                // Every child that is not an Operation must be a LogicGroup; any other GroupChild
                // would make this cast throw InvalidCastException.
                var logicGroup = (LogicGroup)child;
                if (ContainsOperation(logicGroup.Children))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion protected methods

        #region fields

        /// <summary>
        /// Factory to create functional elements.
        /// </summary>
        private readonly IFunctionalElementFactory m_FeFactory;
        
        /// <summary>
        /// Type name describes an instance that is able to get access to all relevant identifiers
        /// necessarily to fullfill creation of components.
        /// </summary>
        private readonly IIdentifierAccessorFacade m_IdentifierAccessor;

        /// <summary>
        /// Type name describes the parser which is able to parse the expression of operands.
        /// </summary>
        private readonly IParameterExpressionParser m_ExpressionParser;

        /// <summary>
        /// Type resolves the values of parameters.
        /// </summary>
        private readonly IParameterResolver m_ParameterResolver;

        /// <summary>
        /// Contextual data can be collected within this definition. Identifier context is not immutable because
        /// it can be updated before a visitor's method is called.
        /// </summary>
        private readonly IIdentifierContextUpdate m_IdentifierContext;

        /// <summary>
        /// Builds the container element for each LogicGroup according to its GroupFEType.
        /// </summary>
        private readonly IContainerFunctionalElementCreator m_ContainerFunctionalElementCreator;

        /// <summary>
        /// The current operator type which can be different from defined types in the operand
        /// parameter values. Some operand operand type container parameter.
        /// </summary>
        private OperatorType m_CurrentOperatorType;

        /// <summary>
        /// Maps a TypeClass to the common data type identifier used in operator descriptions.
        /// </summary>
        private readonly IDataTypeMapper m_DataTypeMapper;

        #endregion fields
    }
}
