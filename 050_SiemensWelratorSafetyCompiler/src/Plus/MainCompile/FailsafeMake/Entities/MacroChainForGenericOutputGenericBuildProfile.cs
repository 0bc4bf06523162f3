using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Properties;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
	/// <summary>
	/// Profile for generation of a generic output parameter chain. OutputCount determines how many target parameters. For each target parameter there will be a new instruction created.
	/// All inputs of the created instruction are connected to the input of the parent instri block. All outputs will be connected to one output parameter
	/// Example produced for a generic IN_OUT (EN := TRUE, IN = false):
	/// 
	/// |--[EN_1]--o           |
	/// |          |           |
	/// |--[IN_1]--o  VKE1-....| X11_
	/// |          |           |
	/// |--[OUT1]--o [out1var]-| Any1_X12_
	/// |          |           |
	/// |--[EN_2]--o           |
	/// |          |           |
	/// |--[IN_2}--o  VKE2-....| X11_
	/// |          |           |
	/// |--[OUT2]--o [out2var]-| Any1_X12_
	/// </summary>
	internal class MacroChainForGenericOutputGenericBuildProfile : IGenericInstructionBuildProfile
	{
		/// <summary>
		/// Fixed at construction and always greater than one; it sizes both the output parameter
		/// list and the number of instructions built in BuildSection.
		/// </summary>
		private readonly int m_OutputCount;
		/// <summary>
		/// Indexed by the value-changed handlers: slot 0 is nEN_IN1_C, slot 1 the shared input,
		/// slots 2 to OutputCount+1 the outputs in order. Reordering the Add calls breaks that
		/// mapping.
		/// </summary>
		private readonly List<IInterfaceParameter> m_OutsideParameters;
		private readonly List<IInterfaceParameter> m_OutputParameters;
		private readonly GateType m_GateType;
		private readonly IFCompilerIntrinsicInstruction m_IntrinsicInstruction;
		private readonly IInstructionFactory m_InstructionFactory;
		private readonly IEnumerable<IInstructionParameterFactory> m_InstructionParameterFactory;
		private readonly IInstructionCollection m_Parent;
		private IInstructionSection m_InstructionSection;
		private IInterfaceParameter m_InputParameter;

		public MacroChainForGenericOutputGenericBuildProfile(int outputCount, GateType gateType, IFCompilerIntrinsicInstruction intrinsicInstruction,
			IInstructionFactory instructionFactory, IEnumerable<IInstructionParameterFactory> instructionParameterFactory, IInstructionCollection parent,
			IPlainCodedVariableConventions plainCodedVariableConventions)
		{
			// Only the conventions are checked here; the other dependencies are stored as given
			// and first dereferenced later.
			if (null == plainCodedVariableConventions)
			{
				throw new ArgumentNullException("plainCodedVariableConventions");
			}
			// A single output would not form a chain, so at least two are required.
			if (outputCount <= 1)
			{
				throw new ArgumentOutOfRangeException("outputCount");
			}
			m_GateType = gateType;
			m_IntrinsicInstruction = intrinsicInstruction;
			m_InstructionFactory = instructionFactory;
			m_InstructionParameterFactory = instructionParameterFactory;
			m_Parent = parent;
			m_OutputCount = outputCount;
			m_OutsideParameters = new List<IInterfaceParameter>();
			m_OutputParameters = new List<IInterfaceParameter>();
			BuildParameters(outputCount, intrinsicInstruction, plainCodedVariableConventions);
		}

		private void BuildParameters(int outputCount, IFCompilerIntrinsicInstruction intrinsicInstruction,
			IPlainCodedVariableConventions plainCodedVariableConventions)
		{
			if (!intrinsicInstruction.CompilerMacroInformation.HasGateType)
			{
				// Only gate-type macros carry the source and destination types needed to derive
				// the datatype prefixes of the virtual parameter names.
				throw new InvalidOperationException("Mir wollen nur GateType macros, für plain datentypen.");
			}
			var sourceType = intrinsicInstruction.CompilerMacroInformation.SourceType;
			var destinationType = intrinsicInstruction.CompilerMacroInformation.DestinationType;
			var productPostfixInput = ParameternameConventions.MapDatatypeToString(new DataType(plainCodedVariableConventions.GetCodedOperandType(sourceType)));
			var productPostfixOutput = ParameternameConventions.MapDatatypeToString(new DataType(plainCodedVariableConventions.GetCodedOperandType(destinationType)));
			// Each handler captures the slot index the parameter gets in m_OutsideParameters, so
			// index 0 here must match the first Add.
			m_OutsideParameters.Add(BuildVirtualParameter<IInterfaceParameter>("nEN_IN1_C", m_OutsideParameters, GetValueChangedHandler(0)));
			// The input is built before it is added, so at this moment the related parameters hold
			// only the enable parameter.
			m_InputParameter = BuildVirtualParameter<IInterfaceParameter>(productPostfixInput + "VIRTUAL1_IN2_C", m_OutsideParameters, GetValueChangedHandler(1));
			m_OutsideParameters.Add(m_InputParameter);
			for (var i = 0; i < outputCount; i++)
			{
				// Output names are numbered from one, so with three outputs they end in OUT1_C,
				// OUT2_C and OUT3_C while using handler slots 2, 3 and 4.
				var ouputParameter = BuildVirtualParameter<IInterfaceParameter>(String.Format("{0}VIRTUALOUT_OUT{1}_C", productPostfixOutput, i + 1), m_OutsideParameters,
					GetValueChangedHandler(2 + i));
				m_OutputParameters.Add(ouputParameter);
				m_OutsideParameters.Add(ouputParameter);
			}
		}

		public IEnumerable<IInstructionParameter> GetOutsideParameter()
		{
			return m_OutsideParameters;
		}

		/// <summary>
		/// Builds the macro instruction into a section and returns the new created section
		/// </summary>
		public IInstructionSection GetSection()
		{
			// The section is built lazily and only once; later calls return the same instance
			// without rebuilding.
			if (null == m_InstructionSection)
			{
				m_InstructionSection = m_InstructionFactory.CreateInstructionSection(m_Parent, TreeSectionNames.GenericMacro);
				BuildSection();
			}
			return m_InstructionSection;
		}

		/// <summary>
		/// The UDT Factory isn't able to create IInterfaceParameter. This method should return the corresponding coded symbol (or array access) dependant
		/// from the interfaceparameter. It should returns false, if this factory doesn't build the parameter.
		/// </summary>
		public bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember dataMember)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// This method should returns the back mapping form datamember to parameter, if this factory build the parameter.
		/// </summary>
		public bool TryGetMappedParameter(Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember dataMember, out IInterfaceParameter parameter)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Builds an info where the instruction could get called.
		/// </summary>
		public IFCompilerIntrinsicInstruction GetRepresentingMacro()
		{
			return m_IntrinsicInstruction;
		}

		/// <summary>
		/// A pure logical macro is never a call
		/// </summary>
		public bool IsCall
		{
			get { return false; }
		}

		/// <summary>
		/// The UDT Factory isn't able to create IInterfaceParameter. This method should return the corresponding plain symbol (or array access) dependant
		/// from the interfaceparameter. It should returns false, if this factory doesn't build the parameter.
		/// </summary>
		public bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember plainDataMember)
		{
			throw new NotSupportedException();
		}

		private void BuildSection()
		{
			// Every instruction's input reports to slot 1, so a change on any instruction input is
			// copied back to the single shared input parameter.
			var parameterChanged = GetValueChangedHandler(1);
			var inputValue = m_InputParameter.Value;
			for (var i = 0; i < m_OutputCount; i++)
			{
				var macroInstruction = m_InstructionFactory.CreateMacroInstruction(m_InstructionSection, m_IntrinsicInstruction, m_GateType, InstructionType.Macro);
				var input = macroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input2);
				input.Value = inputValue;
				input.ValueChanged += parameterChanged;
				var output = macroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.OutputOrVke);
				// Output i is wired to the i-th virtual output and reports to slot 2 + i, matching
				// the order in BuildParameters.
				output.Value = m_OutputParameters.ElementAt(i).Value;
				output.ValueChanged += GetValueChangedHandler(2 + i);
				m_InstructionSection.Add(macroInstruction);
			}
		}
		/// <summary>
		/// Helper method for building a virtual interface parameter and connecting the valuechanged event. The in- and outputs of the macro instructions
		/// are connected to this new parameter.
		/// </summary>
		private TResult BuildVirtualParameter<TResult>(string name, IEnumerable<IInstructionParameter> relatedParameters, EventHandler valueChangedHandler)
			where TResult : IInstructionParameter
		{
			var paramInfo = m_InstructionFactory.CreateParameterInfo(null, name, relatedParameters, null);
			var inputParameter = CreateParameter(paramInfo).Single();
			inputParameter.ValueChanged += valueChangedHandler;
			return (TResult)inputParameter;
		}
		/// <summary>
		/// The index is captured per handler so one ValueChanged method can serve every parameter
		/// slot.
		/// </summary>
		private EventHandler GetValueChangedHandler(int j)
		{
			// The sender is cast to the concrete InterfaceParameter, so raising this event from
			// any other parameter type throws InvalidCastException.
			return ((s, e) => ValueChanged(j, (InterfaceParameter)s));
		}

		private void ValueChanged(int parameterIndex, IInterfaceParameter sender)
		{
			ChangeValueIfNecessary(m_OutsideParameters[parameterIndex], sender);
		}

		private void ChangeValueIfNecessary(IInterfaceParameter parametertoChange, IInterfaceParameter sender)
		{
			// Skipping the assignment when the sender is the target itself avoids re-raising
			// ValueChanged on the parameter that raised it.
			if (parametertoChange != sender)
			{
				parametertoChange.Value = sender.Value;
			}
		}
		private IEnumerable<IInstructionParameter> CreateParameter(IParameterInfo paramInfo)
		{
			// Try to build the parameter, using all available instruction parameter factories.
			foreach (var instructionParameterFactory in m_InstructionParameterFactory)
			{
				IInstructionParameter parameter;
				// Every factory that accepts the info contributes a parameter; callers use Single,
				// so exactly one factory has to accept it.
				if (instructionParameterFactory.TryBuildParameter(paramInfo, out parameter))
					yield return parameter;
			}
		}
	}
}
