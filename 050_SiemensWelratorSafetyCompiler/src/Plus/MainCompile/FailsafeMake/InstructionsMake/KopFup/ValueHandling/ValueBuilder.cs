/*
 * Fills in the Value of instruction interface parameters. Operands, inputs, outputs and calls each
 * get a strategy from the strategies factory, and the strategy builds the value. Labels and
 * self-wired instances are created directly by the interface value factory. Output values are
 * cached per node, so a later input read of the same node reuses the very same value object, but
 * only if that output was set first. The constructor opens an edit session on the coded system
 * block's compile interface and passes it to the strategies, and Dispose closes it. Every value
 * built by a strategy goes through BuildInterfaceValue, which registers operand members as global
 * accesses of the instruction block.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.Caching;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling
{
    internal class ValueBuilder : IValueBuilder, IDisposable
    {
        private readonly IFRuntimegroup m_Runtimegroup;
        private readonly ICodedTree m_CodedTree;
        private readonly IFCodedSystemBlock m_CodedSystemBlock;
        private readonly IValueBuildingStrategiesFactory m_ParameterBuildingStrategiesFactory;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        /// <summary>
        /// Written only by SetValueFromNodeInParamaterAsOutput and read only by
        /// SetValueFromNodeInParamaterAsInput; a node set as output twice keeps its latest value.
        /// </summary>
        private readonly IDictionary<IFNode, IInterfaceValue> m_CachedOutputs;
        private readonly IDataForStrategies m_DataForStrategies;

        /// <summary>
        /// Not readonly because Dispose sets it to null; strategies created after Dispose receive a
        /// null session.
        /// </summary>
        private ICompileInterfaceEditSession m_EditSession;

        public ValueBuilder(IFRuntimegroup runtimegroup, ICodedTree codedTree, IFCodedSystemBlock codedSystemBlock, IValueBuildingStrategiesFactory parameterBuildingStrategiesFactory, IInterfaceValueFactory interfaceValueFactory, IDataForStrategies dataForStrategies)
        {
            if (codedSystemBlock == null)
            {
                throw new ArgumentNullException("codedSystemBlock");
            }
            if (parameterBuildingStrategiesFactory == null)
            {
                throw new ArgumentNullException("parameterBuildingStrategiesFactory");
            }

            m_CachedOutputs = new Dictionary<IFNode, IInterfaceValue>();

            m_Runtimegroup = runtimegroup;
            m_CodedTree = codedTree;
            m_CodedSystemBlock = codedSystemBlock;
            m_ParameterBuildingStrategiesFactory = parameterBuildingStrategiesFactory;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_DataForStrategies = dataForStrategies;
            // The coded system block must also be an IFBlockExtension, otherwise the cast throws
            // InvalidCastException.
            m_EditSession = ((IFBlockExtension)codedSystemBlock).FBlock.CompileInterface.CreateEditSession();
        }

        public void SetValueFromNodeInParamaterAsOperand(IInterfaceValueBuildInformation interfaceValueBuildInformation, ICodedTree codedTree)
        {
            Validate(interfaceValueBuildInformation);

            IInterfaceValueBuildingStrategy strategy = m_ParameterBuildingStrategiesFactory.CreateStrategyFromNodeAsOperand(interfaceValueBuildInformation, m_CodedSystemBlock, m_EditSession, codedTree);

            interfaceValueBuildInformation.Parameter.Value = BuildInterfaceValue(strategy, interfaceValueBuildInformation, codedTree);
        }

        public void SetValueFromNodeInParamaterAsInput(IInterfaceValueBuildInformation interfaceValueBuildInformation, ICodedTree codedTree)
        {
            Validate(interfaceValueBuildInformation);

            IInterfaceValue interfaceValue;
            // On a hit, no strategy is created, so the input shares the output's value object and
            // nothing new is registered as a global access.
            if (m_CachedOutputs.TryGetValue(interfaceValueBuildInformation.FNode, out interfaceValue))
            {
                interfaceValueBuildInformation.Parameter.Value = interfaceValue;
            }
            else
            {
                IInterfaceValueBuildingStrategy strategy = m_ParameterBuildingStrategiesFactory.CreateStrategyFromNodeAsInput(interfaceValueBuildInformation, m_CodedSystemBlock, m_EditSession, codedTree);
                interfaceValueBuildInformation.Parameter.Value = BuildInterfaceValue(strategy, interfaceValueBuildInformation, codedTree);
            }
        }

        public void SetValueFromNodeInParamaterAsOutput(IInterfaceValueBuildInformation interfaceValueBuildInformation, ICodedTree codedTree)
        {
            Validate(interfaceValueBuildInformation);

            IInterfaceValueBuildingStrategy strategy = m_ParameterBuildingStrategiesFactory.CreateStrategyFromNodeAsOutput(interfaceValueBuildInformation, m_CodedSystemBlock, m_EditSession, codedTree);

            IInterfaceValue interfaceValue = BuildInterfaceValue(strategy, interfaceValueBuildInformation, codedTree);
            // The value is cached before it is assigned, and the indexer replaces any earlier
            // entry for the node instead of throwing on a duplicate.
            m_CachedOutputs[interfaceValueBuildInformation.FNode] = interfaceValue;
            interfaceValueBuildInformation.Parameter.Value = interfaceValue;
        }

        public void SetValueFromNodeInParamaterAsCall(IInterfaceValueBuildInformation interfaceValueBuildInformation, ICodedTree codedTree)
        {
            Validate(interfaceValueBuildInformation);

            // Unlike the other strategies, the call strategy gets the runtime group, the builder's
            // own coded tree and the shared strategy data instead of the edit session and the
            // coded tree argument.
            IInterfaceValueBuildingStrategy strategy = 
                m_ParameterBuildingStrategiesFactory.CreateStrategyFromNodeAsCall(interfaceValueBuildInformation, 
                                                                                  m_CodedSystemBlock,
                                                                                  m_Runtimegroup, 
                                                                                  m_CodedTree, 
                                                                                  m_DataForStrategies);
            interfaceValueBuildInformation.Parameter.Value = BuildInterfaceValue(strategy, interfaceValueBuildInformation, codedTree);
        }

        public IInterfaceValueBuildInformation CreateNewBuildInformations(IFNode node, IInterfaceParameter itfParameter, IMacroInstruction instruction)
        {
            return m_ParameterBuildingStrategiesFactory.CreateNewBuildInformations(node, itfParameter, instruction);
        }

        public void SetValueForLabel(IMacroInstruction labelInstruction, IIdentWrapper label, CrossRefLocation location)
        {
            if (labelInstruction == null)
            {
                throw new ArgumentNullException("labelInstruction");
            }
            if (label == null)
            {
                throw new ArgumentNullException("label");
            }

            var userPin = m_InterfaceValueFactory.CreateUserPin(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBANY, label, location);
            // Single throws if the instruction has no label parameter or more than one.
            var labelParameter = labelInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Label);

            // The label's variable name is passed as both names of the label value.
            labelParameter.Value = m_InterfaceValueFactory.CreateInterfaceValueForLabel(userPin, label.VariableName, label.VariableName);
        }

        public void SetValueForLabel(IMacroInstruction labelInstruction, string labelName)
        {
            // This overload does no null checks; it takes the only parameter whose interface type
            // is None, and Single throws if there are none or several.
            var labelParameter = labelInstruction.InterfaceParameters.Single(t => t.InterfaceType == InterfaceType.None);

            labelParameter.Value = m_InterfaceValueFactory.CreateInterfaceValueForLabel(labelName, labelName);
        }

        public void SetValueToItself(IInterfaceParameter interfaceParameter, ICallable callable, ICompileInterfaceMember fCodedDataMember, ICodedTree codedTree)
        {
            interfaceParameter.Value = m_InterfaceValueFactory.CreateInterfaceInstanceValueForWiredToItself(callable, fCodedDataMember, codedTree);
        }

        private void Validate(IInterfaceValueBuildInformation interfaceValueBuildInformation)
        {
            if (interfaceValueBuildInformation == null)
            {
                throw new ArgumentNullException("interfaceValueBuildInformation");
            }
        }

        /// <summary>
        /// Only operand values that are evtalinble register their elementary members as global
        /// accesses on the parent instruction block. Call, label and other values add nothing.
        /// </summary>
        private IInterfaceValue BuildInterfaceValue(IInterfaceValueBuildingStrategy parameterBuildingStrategy, IInterfaceValueBuildInformation interfaceValueBuildInformation, ICodedTree codedTree)
        {
            // Every strategy is built with the builder's runtime group, whatever the caller
            // passes.
            IInterfaceValue interfaceValue = parameterBuildingStrategy.Build(codedTree, m_Runtimegroup);

            IEvtalinbleValue evtalinbleValue = interfaceValue as IEvtalinbleValue;
            // Both checks are needed: a value can be evtalinble without being an operand, and then
            // nothing is registered.
            if (evtalinbleValue != null && interfaceValue.ValueType == InterfaceValueType.OperandValue)
            {
                ((IInstructionBlockEdit)interfaceValueBuildInformation.Instruction.ParentInstructionBlock).AddGlobalAccesses(evtalinbleValue.AllContainedElementaryMembers.OfType<IEvtalinbleValue>().ToArray());
            }
            return interfaceValue;
        }

        public void Dispose()
        {
            // The null check and reset make a second Dispose do nothing.
            if (m_EditSession != null)
            {
                m_EditSession.Dispose();
                m_EditSession = null;
            }
        }
    }
}
