using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Properties;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Contains the logic how to build a chained set of move macros for the case where moves are needed in a chained fashion.
    /// For example:
    ///
    /// |--[EN_1]--o           |
    /// |          |           |
    /// |--[IN_1]--o [out1var]-| X11_
    /// |          |           |
    /// |--[EN_2]--o           |
    /// |          |           |
    /// |--[IN_2}--o [out2var]-| X12_
    ///
    /// is generate for IN var1, out1var, var1 := out2var
    ///
    /// Subclasses need to load the moves by themselves and overwrite Input and OutputPin accordingly.
    /// </summary>
    internal abstract class MacroSequenceGenericBuildProfile : IGenericInstructionBuildProfile
    {
        #region Fields

        /// <summary>
        /// Shared by all move instructions in the section and passed on when the dummy intrinsic is
        /// requested.
        /// </summary>
        private readonly GateType m_GateType;
        private readonly IInstructionFactory m_InstructionFactory;
        private readonly IEnumerable<IInstructionParameterFactory> m_InstructionParameterFactories;
        private readonly IInstructionBlock m_Parent;
        private readonly List<IInterfaceParameter> m_OutsideParameters;
        private readonly IInterfaceParameter m_InputParameter;
        private readonly IInterfaceParameter m_OutputParameter;

        private IInstructionSection m_InstructionSection;

        /// <summary>
        /// Built on first request from the macros in the section and cached from then on.
        /// </summary>
        private IFCompilerIntrinsicInstruction m_DummyIntrinsicInstruction;

        #endregion

        #region Constructor

        protected MacroSequenceGenericBuildProfile(GateType gateType
            , IInstructionFactory instructionFactory
            , IEnumerable<IInstructionParameterFactory> instructionParameterFactories
            , IInstructionBlock parent
            , IMoveMacroLoader moveMacroLoader
            , bool withSimulationFlag
            )
        {
            MoveMacroLoader = moveMacroLoader;
            m_GateType = gateType;
            m_InstructionFactory = instructionFactory;
            m_InstructionParameterFactories = instructionParameterFactories;
            m_Parent = parent;
            m_OutsideParameters = new List<IInterfaceParameter>();
            // With the flag, an nEN_IN1_C parameter comes first and the value input moves to the
            // IN2 pin name; without it the value input uses IN1.
            if(withSimulationFlag)
            {
                m_OutsideParameters.Add(BuildVirtualParameter<IInterfaceParameter>("nEN_IN1_C", m_OutsideParameters,
                    OnMacroValueChanged));       
                // This is built while the list holds only the enable parameter; it is appended
                // after the output is built.
                m_InputParameter = BuildVirtualParameter<IInterfaceParameter>("VIRTUAL1_IN2_C", m_OutsideParameters, OnMacroValueChanged);
            }
            else
            {
                m_InputParameter = BuildVirtualParameter<IInterfaceParameter>("VIRTUAL1_IN1_C", m_OutsideParameters, OnMacroValueChanged);
            }
            
            m_OutputParameter = BuildVirtualParameter<IInterfaceParameter>("VIRTUALOUT_OUT1_C", m_OutsideParameters, OnMacroValueChanged);
            // The input and output are added only after both exist, so the final order is an
            // optional enable parameter, then input, then output.
            m_OutsideParameters.Add(m_InputParameter);
            m_OutsideParameters.Add(m_OutputParameter);
        }
        #endregion
        #region Properties
        
        protected IMoveMacroLoader MoveMacroLoader { get; }
        
        #endregion
        #region Methods
       
        public IEnumerable<IInstructionParameter> GetOutsideParameter()
        {
            return m_OutsideParameters;
        }

        /// <summary>
        /// Builds the macro instruction into a section and returns the new created section
        /// </summary>
        public IInstructionSection GetSection()
        {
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
        public bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember dataMember)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// This method should returns the back mapping form datamember to parameter, if this factory build the parameter.
        /// </summary>
        public bool TryGetMappedParameter(ICompileInterfaceMember dataMember, out IInterfaceParameter parameter)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Builds an info where the instruction could get called.
        /// </summary>
        public IFCompilerIntrinsicInstruction GetRepresentingMacro()
        {
            // Reads m_InstructionSection, so it has to be called after GetSection; otherwise the
            // section is still null.
            if (null == m_DummyIntrinsicInstruction)
            {
                var allMacros = m_InstructionSection.OfType<IMacroInstruction>().Select(t => t.Macro)
                    .ToList();
                m_DummyIntrinsicInstruction = m_InstructionFactory.GetUdtDummyIntrinsic(allMacros,
                    m_GateType, m_Parent.CodedTree);
            }
            return m_DummyIntrinsicInstruction;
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
        public bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember plainDataMember)
        {
            throw new System.NotSupportedException();
        }
        private void BuildSection()
        {
            var changed = new System.EventHandler(OnMacroValueChanged);
            var inputValues = m_InputParameter.Value;
            var outputValues = m_OutputParameter.Value;
            // Input and output are paired element by element, so both must flatten to the same
            // number of elementary members. For example a structure with three members cannot map
            // to one with two.
            if (inputValues.AllContainedElementaryMembers.Count() != outputValues.AllContainedElementaryMembers.Count())
                throw new Siemens.Welrator.Safety.Compiler.Common.FCompilerException("inputDataType does not match outputDataType.");
            // Count and ElementAt re-enumerate the member sequence on every pass, so the ordering
            // must stay stable across enumerations for the pairs to line up.
            for (var i = 0; i < inputValues.AllContainedElementaryMembers.Count(); i++)
            {
                var inputValue = inputValues.AllContainedElementaryMembers.ElementAt(i);
                var outputValue = outputValues.AllContainedElementaryMembers.ElementAt(i);
                // The macro is chosen per element pair, so one section can hold differently typed
                // moves.
                var intrinsicInstruction = LoadMacro(inputValue, outputValue.CompileIntefaceMember);
                var instruction = m_InstructionFactory.CreateMacroInstruction(m_InstructionSection, intrinsicInstruction, m_GateType, InstructionType.Macro);
                var input = GetMacroInput(instruction);
                input.Value = inputValue;
                // All pins share one handler, which only rejects changes once the section exists;
                // values are never copied back.
                input.ValueChanged += changed;
                var output = instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.OutputOrVke);
                output.Value = outputValue;
                output.ValueChanged += changed;
                m_InstructionSection.Add(instruction);
            }
        }

        /// <summary>
        /// Picks the move macro for one element pair; the result goes straight into
        /// CreateMacroInstruction.
        /// </summary>
        protected abstract IFCompilerIntrinsicInstruction LoadMacro(IInterfaceValue inputValue,
            ICompileInterfaceMember outputChild);

        /// <summary>
        /// Defaults to the Input1 pin; subclasses whose macro takes its value elsewhere override
        /// this.
        /// </summary>
        protected virtual IInterfaceParameter GetMacroInput(IMacroInstruction macroInstruction)
        {
            return macroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input1);
        }

        /// <summary>
        /// Helper method for building a virtual interface parameter and connecting the valuechanged event. The in- and outputs of the macro instructions
        /// are connected to this new parameter.
        /// </summary>
        private TResult BuildVirtualParameter<TResult>(string name, IEnumerable<IInstructionParameter> relatedParameters, System.EventHandler valueChangedHandler)
            where TResult : IInstructionParameter
        {
            var paramInfo = m_InstructionFactory.CreateParameterInfo(null, name, relatedParameters, null);
            var inputParameter = CreateParameter(paramInfo).Single();
            inputParameter.ValueChanged += valueChangedHandler;
            return (TResult)inputParameter;
        }

        /// <summary>
        /// Before the section exists, changes are allowed and ignored; afterwards any change on a
        /// virtual or instruction pin throws, because the built instructions would no longer match.
        /// </summary>
        private void OnMacroValueChanged(object sender, System.EventArgs e)
        {
            if(m_InstructionSection != null)
                throw new System.InvalidOperationException("The change of the VKE is not allowed after creating the instruction section!");
        }

        #endregion
        #region CreateParameter
        /// <summary>
        /// if a new Instructionparameter factory is available this scopes creates all necessary parameters for an instruction
        /// </summary>
        /// <param name="paramInfo">the information needed to create an instructionparameter</param>
        /// <returns>possibly multiple instructionparameters dependent on the paramInfo</returns>
        private IEnumerable<IInstructionParameter> CreateParameter(IParameterInfo paramInfo)
        {
            // Try to build the parameter, using all available instruction parameter factories.
            foreach (var instructionParameterFactory in m_InstructionParameterFactories)
            {
                IInstructionParameter parameter;
                // Callers use Single on the result, so exactly one factory must accept the info.
                if (instructionParameterFactory.TryBuildParameter(paramInfo, out parameter))
                    yield return parameter;
            }
        }
        #endregion
    }
}
